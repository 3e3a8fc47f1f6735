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

        /// <summary>
        /// A fact of the zone not yet shown, picked at random; once every fact of the zone has been
        /// shown they all count as unused again. Null when the zone has no facts.
        /// </summary>
        public Fact GetUnusedFact(FactsZone zone)
        {
            if (_facts == null)
            {
                _facts = Load();
            }

            List<Fact> facts;
            if (!_facts.TryGetValue(zone, out facts) || facts.Count == 0)
            {
                return null;
            }

            List<Fact> unused = facts.FindAll(fact => !fact.Used);
            if (unused.Count == 0)
            {
                facts.ForEach(fact => fact.Used = false);
                unused = facts;
            }
            return unused[Random.Range(0, unused.Count)];
        }

        /// <summary>
        /// Reads the facts from Resources: each facts>0>fact element with @zone, @text, @image, @x and @y.
        /// </summary>
        private static Dictionary<FactsZone, List<Fact>> Load()
        {
            var facts = new Dictionary<FactsZone, List<Fact>>();
            TextAsset config = (TextAsset)Resources.Load(FactFilePath, typeof(TextAsset));
            XMLNodeList nodes = new XMLParser().Parse(config.text).GetNodeList("facts>0>fact");

            for (int i = 0; i < nodes.Count; i++)
            {
                XMLNode node = (XMLNode)nodes[i];
                Fact fact = new Fact();
                fact.Zone = (FactsZone)System.Enum.Parse(typeof(FactsZone), node.GetValue("@zone"));
                fact.Text = node.GetValue("@text");
                fact.ImageID = node.GetValue("@image");
                fact.XPos = int.Parse(node.GetValue("@x"));
                fact.YPos = int.Parse(node.GetValue("@y"));

                if (!facts.ContainsKey(fact.Zone))
                {
                    facts[fact.Zone] = new List<Fact>();
                }
                facts[fact.Zone].Add(fact);
            }
            return facts;
        }
    }
}
