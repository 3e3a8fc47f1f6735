// Engine stand-in: TrailRenderer (nothing is drawn; keeps the trail settings the code sets).
namespace UnityEngine
{
	public sealed class TrailRenderer : Renderer
	{
		private float timeValue = 5f;
		private float startWidthValue = 1f;
		private float endWidthValue = 1f;
		private bool autodestructValue;

		/// <summary>Seconds a trail point lives.</summary>
		public float time
		{
			get { return timeValue; }
			set { timeValue = value; }
		}

		public float startWidth
		{
			get { return startWidthValue; }
			set { startWidthValue = value; }
		}

		public float endWidth
		{
			get { return endWidthValue; }
			set { endWidthValue = value; }
		}

		/// <summary>Kept as set; the stand-in draws no trail, so it never runs out and never destroys its object.</summary>
		public bool autodestruct
		{
			get { return autodestructValue; }
			set { autodestructValue = value; }
		}
	}
}
