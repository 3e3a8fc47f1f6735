using System.Collections.Generic;
using grownbox;
using UnityEngine;
using util;

namespace Assets.scripts.game.service
{
    /// <summary>
    /// One fact text with its zone, image and placement. Used marks whether it has been shown.
    /// </summary>
    public class Fact
    {
        public bool Used;
        public FactsZone Zone;
        public string Text;
        public string ImageID;
        public int XPos;
        public int YPos;
    }

    public class XMLFactsService
    {
        /// <summary>
        /// Private constructor. The only instance is the static one below.
        /// </summary>
        private XMLFactsService()
        {
        }

        private const string FactFilePath = "facts-config";
        private Dictionary<FactsZone, List<Fact>> _facts;

        /// <summary>
        /// Created eagerly when the class is first used.
        /// </summary>
        private static XMLFactsService instance = new XMLFactsService();

        public static XMLFactsService Instance
        {
            get { return instance; }
        }
    }
}
