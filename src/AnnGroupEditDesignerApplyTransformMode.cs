namespace Ellalin.Metrology.Controls.Annotations
{
    public enum AnnGroupEditDesignerApplyTransformMode
    {
        Never,
        /// <summary>
        /// In DuringEdit the transform is pushed to the children on every drag step.
        /// </summary>
        DuringEdit, // This will be slow if many objects are in the group.
        AfterEdit
    }
}
