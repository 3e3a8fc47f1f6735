/*
 * Mediated event view with a texture list and an empty init hook; nothing here fills or reads the
 * list.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;


namespace com.eltetro
{
    public class DolphinView : EventView
    {
        List<Texture> dolphinTextureList;

       
        internal void init()
        {

        }
        
        
    }
}
