using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides a collection for annotation points.
	/// </summary>
	[Serializable]
	public class AnnPointCollection : List<AnnPoint>
	{
		#region Constructors

		/// <summary>
		/// Serializable so it can be stored under the "Points" key by polyline objects.
		/// </summary>
		public AnnPointCollection()
		{
		}

		#endregion
	}
}
