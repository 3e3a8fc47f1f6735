using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Plain data for one sound: id, description, url and volume; ToString shows id and
	/// description.
	/// </summary>
	public class SoundVO
	{
		public SoundVO()
		{

		}

		public string id { get; set; }
		
		public string description { get; set;}
		
		public string url { get; set;}
		
		public float volume { get; set;}
		
		public override string ToString()
		{
			return base.ToString () + " id: " + id + ", description: " + description;
		} 
	}
}
