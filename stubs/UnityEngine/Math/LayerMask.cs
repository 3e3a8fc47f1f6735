// Engine stand-in: layer bit masks and the layer name table of the game's project settings.
namespace UnityEngine
{
	public struct LayerMask
	{
		private int m_Mask;

		/// <summary>Layer names by index: the engine's built-in layers and the game's own.</summary>
		private static readonly string[] layerNames = BuildLayerNames();

		private static string[] BuildLayerNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "aquarium";
			names[9] = "avoid";
			names[10] = "board.uiFg";
			names[11] = "core.ui";
			return names;
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		/// <summary>The index of the named layer, or -1 when there is none.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < layerNames.Length; i++)
				if (layerNames[i] == layerName)
					return i;
			return -1;
		}

		public override string ToString()
		{
			return m_Mask.ToString();
		}
	}
}
