/*
 * Reads the "sounds-config" text asset from Resources, parses it as XML and registers one SoundVO
 * per sound node in the model, keyed by its id attribute. Everything runs synchronously inside
 * Execute, so the command needs no Retain.
 */
using UnityEngine;
using com.eltetro;
using com.calbevio.umbilical;

namespace com.eltetro
{
	public class LoadSoundsCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		[Inject]
		public IGameModel model { get; set; }
		
		public LoadSoundsCommand () {}
		
		override public void Execute ()
		{
			string configPath = "sounds-config";
			TextAsset config = (TextAsset) Resources.Load(configPath, typeof(TextAsset));
			
			var parser 	 = new XMLParser();
			var node 	 = parser.Parse(config.text);
			var toons 	 = node.GetNodeList("sounds>0>sound");
			
			for (int i = 0; i < toons.Count; i++)
			{
				var toon 	= toons[i] as XMLNode;
				var vo 		= CreateSound(toon);
								
				// A later node with the same id is handed to AddSound again under that id.
				model.sound.AddSound (vo.id, vo);
			}
		}
		
		private SoundVO CreateSound(XMLNode node)
		{
			SoundVO sound 	 = new SoundVO();
			sound.id 		 = node.GetValue("@id");
			sound.description  = node.GetValue("@desc");
			sound.url = node.GetValue("@url");
			// A missing volume attribute defaults to "1", giving full volume 1.0.
			string volS = (node.GetValue ("@volume") != null)?node.GetValue ("@volume"):"1";
			// Invariant culture makes "0.5" parse as 0.5 even on locales that use a comma as the
			// decimal mark.
			float vol = float.Parse(volS, System.Globalization.CultureInfo.InvariantCulture);
			sound.volume = vol;
			return sound;
		}
		
	}
}
