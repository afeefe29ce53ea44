namespace Ellalin.Metrology.Controls.Annotations
{
    using System;
    using System.Windows.Forms;

	/// <summary>
	/// Provides data for keyboard arrow keys event.
	/// </summary>    
	public class ArrowKeysEventArgs : EventArgs
	{
		/// <summary>
		/// The value may include modifier flags combined with the key code, as Windows Forms key
		/// data does.
		/// </summary>
		private readonly Keys _keyData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowKeysEventArgs"/> class.
        /// </summary>
        /// <param name="keyData">The key data passed from the control's event.</param>
        public ArrowKeysEventArgs(Keys keyData)
		{
			_keyData = keyData;
		}

        /// <summary>
        /// Gets the key data.
        /// </summary>
        /// <value>The key data.</value>
		public Keys KeyData
		{
			get { return _keyData; }
		}
    }
}
