/*
 * Marker PropertyAttribute for string fields that hold a Spine event name. dataField optionally
 * names another field and defaults to null.
 */
using UnityEngine;

public class SpineEventNameAttribute : PropertyAttribute {
    public string dataField;

    public SpineEventNameAttribute (string dataField = null) {
       this.dataField = dataField;
    }
}
