/*
 * Carries the name of a changed property together with its old value, new value and source, each a
 * settable property filled by the constructor.
 */
using System;
namespace com.eltetro
{
	
	public class PropertyChangeEventData {

		public PropertyChangeEventData(string property, Object oldValue, Object newValue, Object source) {
			this.property = property;
			this.oldValue = oldValue;
			this.newValue = newValue;
			this.source = source;
		}

		public string property { get; set; }

		public Object oldValue { get; set; }

		public Object newValue { get; set; }

		public Object source { get; set; }

	}
}
