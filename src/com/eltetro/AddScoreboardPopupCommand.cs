/*
 * Command run with a PayoffEventData: it instantiates the event's popup prefab under the event's
 * view and writes the score into the GUIText on the popup's child named guitext.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class AddScoreboardPopupCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }


        [Inject]
        public IGameModel model { get; set; }

        public override void Execute()
        {
            PayoffEventData data = evt.data as PayoffEventData;
            
            //init the popup
            GameObject instance = GameObject.Instantiate(data.prefab) as GameObject;
            instance.transform.parent = data.view.transform;
            // If the prefab has no child at that path, Find returns null and this line throws.
            GameObject message = instance.transform.Find("guitext").gameObject;

            GUIText text = message.GetComponent<GUIText>();
            text.text = "your score is: " + data.score;
        }
    }
}
