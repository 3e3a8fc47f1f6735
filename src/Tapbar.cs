/*
 * Keeps one of several child tkViewCollection panels visible and switches between them when a tab
 * button is pressed. Start hides every child collection, lines them up at x = 0 and shows the one
 * whose object name contains "play". It also hooks up each direct child whose name contains ".tap"
 * as a tab button. ShowTapContent maps the pressed button to the collection of the same base name.
 * It shows that collection and hides the rest, either at once or by a half-second alpha tween, as
 * chosen by a PlayerPrefs string.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Tapbar : MonoBehaviour
{
    [Serializable]
    public class NamedCollection
    {
        public tkViewCollection collection;
        public string name;

        public NamedCollection(string name, tkViewCollection collection)
        {
            this.name = name;
            this.collection = collection;
        }
    }

    NamedCollection _activeCollection;
    List<NamedCollection> _collections = new List<NamedCollection>();

    void Start()
    {
        tkViewCollection[] colls = GetComponentsInChildren<tkViewCollection>();
        foreach (tkViewCollection coll in colls)
        {
            var nc = new NamedCollection(coll.gameObject.name, coll);
            coll.Alpha = 0;
            _collections.Add(nc);
            if (nc.name.Contains("play"))
            {
                _activeCollection = nc;
            }
            // Moving every collection to x = 0 stacks them in one spot, so only Alpha decides
            // which one is seen.
            coll.transform.position = new Vector3(0, coll.transform.position.y, coll.transform.position.z);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform obj = transform.GetChild(i);
            if (obj.name.Contains(".tap"))
            {
                // Each ".tap" child must carry a tk2dButton, or GetComponent returns null and this
                // line throws.
                obj.GetComponent<tk2dButton>().ButtonPressedEvent += ShowTapContent;

            }
        }
        // Needs at least one collection whose name contains "play". If several match, the last one
        // found is shown.
        _activeCollection.collection.Alpha = 1;


    }

    void ShowTapContent(tk2dButton sender)
    {
        var tapIndex = sender.gameObject.name.IndexOf(".tap", StringComparison.Ordinal);
        // For example, a button "settings.tap" gives key "settings", which matches a collection
        // named "settings.collection".
        var key = tapIndex >= 0 ? sender.gameObject.name.Remove(tapIndex, ".tap".Length) : sender.gameObject.name;

        var type = PlayerPrefs.GetString("ParentsCornerTabTransitionAnimation");
        foreach (NamedCollection c in _collections)
        {
            if (c.name.Equals(key + ".collection"))
            {
                // With any preference value other than "None" or "Fade", no Alpha is changed.
                if (type == "None")
                    c.collection.Alpha = 1;
                else if (type == "Fade")
                    Go.to(c.collection, .5f, new GoTweenConfig().floatProp("Alpha", 1, false).setEaseType(GoEaseType.SineInOut));
            }
            else
            {
                if (type == "None")
                    c.collection.Alpha = 0;
                else if (type == "Fade")
                    Go.to(c.collection, .5f, new GoTweenConfig().floatProp("Alpha", 0, false).setEaseType(GoEaseType.SineInOut));
            }
        }
    }
}
