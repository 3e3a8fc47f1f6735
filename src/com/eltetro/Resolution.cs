/*
 * Defines a fixed set of iOS screen resolutions, each with a string id, a portrait pixel size and
 * the device generations that use it. Each constructor call registers its instance in static
 * lookups by id and by generation and appends it to a list. The five public statics therefore fill
 * these lookups during static initialization. Callers then find a resolution by id, by exact pixel
 * size or by device generation, and currentResolution caches the match for the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;
 
namespace com.eltetro {
    public class Resolution {   
        /// <summary>
        /// These lists must stay above the public instances: static fields initialize in textual
        /// order, and the generations setter enumerates its list, so a list that is still null
        /// would throw.
        /// </summary>
        private static List<DeviceGeneration> IPAD_HD_GENERATIONS =
            new List<DeviceGeneration>() { DeviceGeneration.iPad3Gen, DeviceGeneration.iPad4Gen };
 
        private static List<DeviceGeneration> IPAD_GENERATIONS =
            new List<DeviceGeneration>() { DeviceGeneration.iPad1Gen, DeviceGeneration.iPad2Gen, DeviceGeneration.iPadMini1Gen };
 
        private static List<DeviceGeneration> IPHONE_5_GENERATIONS =
            new List<DeviceGeneration>() { DeviceGeneration.iPhone5, DeviceGeneration.iPodTouch5Gen };
 
        private static List<DeviceGeneration> IPHONE_HD_GENERATIONS =
            new List<DeviceGeneration>() { DeviceGeneration.iPhone4, DeviceGeneration.iPhone4S, DeviceGeneration.iPodTouch4Gen };
 
        private static List<DeviceGeneration> IPHONE_GENERATIONS =
            new List<DeviceGeneration>() { DeviceGeneration.iPhone, DeviceGeneration.iPhone3G, DeviceGeneration.iPhone3GS, DeviceGeneration.iPodTouch1Gen, DeviceGeneration.iPodTouch2Gen, DeviceGeneration.iPodTouch3Gen };

        /// <summary>
        /// Sizes are width by height in portrait; getWidth and getHeight swap them for any other
        /// orientation, so IPAD_HD reports a width of 2048 there.
        /// </summary>
        public static Resolution IPAD_HD    = new Resolution( "ipadhd",     new Vector2( 1536, 2048 ),  IPAD_HD_GENERATIONS );
        public static Resolution IPAD       = new Resolution( "ipad",       new Vector2( 768, 1024 ),   IPAD_GENERATIONS );
        public static Resolution IPHONE_5   = new Resolution( "iphone5",    new Vector2( 640, 1136 ),   IPHONE_5_GENERATIONS );
        public static Resolution IPHONE_HD  = new Resolution( "iphonehd",   new Vector2( 640, 960 ),    IPHONE_HD_GENERATIONS );
        public static Resolution IPHONE     = new Resolution( "iphone",     new Vector2( 320, 480 ),    IPHONE_GENERATIONS );      

        /// <summary>
        /// A duplicate id, or a generation listed by two instances, makes Dictionary.Add throw
        /// during construction.
        /// </summary>
        private static Dictionary<string, Resolution> idDict;
        private static Dictionary<DeviceGeneration, Resolution> generationDict;
        private static Resolution   _currentResolution;
        private static List<Resolution> _allResolutions;
 
        private string              _id;
        private Vector2             _resolution;
        private List<DeviceGeneration> _generations;

        public Resolution(  string                          id, 
                            Vector2                         resolution, 
                            List<DeviceGeneration>          generations ){
                          
            // These have no initializers and are created here instead. Initializers would run only
            // after the public instances above were built, replacing the collections they had
            // filled.
            if( idDict == null ) {
                idDict = new Dictionary<string, Resolution>();
            }

            if( generationDict == null ) {
                generationDict = new Dictionary<DeviceGeneration, Resolution>();
            }

            if( _allResolutions == null ) {
                _allResolutions = new List<Resolution>();
            }
			
			_allResolutions.Add( this );

            // Assigning through the properties runs their setters, which register the instance in
            // idDict and generationDict.
            this.id = id;
            this.resolution = resolution;
            this.generations = generations;
        }
 
        public string id {
            get {
                return _id;
            }
            set {
                _id = value;
                // The earlier id stays registered when id is set again, and reusing an id throws
                // ArgumentException.
                idDict.Add( value, this );
            }
        }
 
        public Vector2 resolution {
            get {
                return _resolution;
            }
            set {
                _resolution = value;
            }
        }
 
        public List<DeviceGeneration> generations {
            get {
                return _generations;
            }
            set {
                // The list is stored as given, so later changes to it don't reach generationDict.
                _generations = value;
                foreach( DeviceGeneration generation in _generations ) {
                    generationDict.Add( generation, this );
                }
            }
        }

        public float getWidth( Orientation orientation ) {
            // Example: IPHONE_5 gives 640 in portrait and 1136 in any other orientation.
            return orientation == Orientation.PORTRAIT ? resolution.x : resolution.y;
        }

        public float getHeight( Orientation orientation ) {
            return orientation == Orientation.PORTRAIT ? resolution.y : resolution.x;
        }

        public static Resolution getById( string id ) {
            Resolution resolution = null;
            idDict.TryGetValue( id, out resolution );
            return resolution;
        }

        public static Resolution getByResolution( Vector2 resolution ) {
            return getByResolution<Vector2>( resolution );
        }

        public static Resolution getByResolution( UnityEngine.Resolution resolution ) {
            return getByResolution<UnityEngine.Resolution>( resolution );
        }


        /// <summary>
        /// Both public overloads share this body; the casts go through object because a generic T
        /// can't be cast directly to a struct type.
        /// </summary>
        private static Resolution getByResolution<T>( T resolution ) {

            // Any T other than Vector2 or UnityEngine.Resolution yields 0, which the check below
            // turns into null.
            float width = (resolution is Vector2) ? ((Vector2)(object)resolution).x : ((resolution is UnityEngine.Resolution) ? ((UnityEngine.Resolution)(object)resolution).width : 0);
            float height = (resolution is Vector2) ? ((Vector2)(object)resolution).y : ((resolution is UnityEngine.Resolution) ? ((UnityEngine.Resolution)(object)resolution).height : 0);

            if( width == 0 || height == 0 ) {
                return null;
            }

            Resolution matchingResolution = null;
            // Floats are compared exactly, and the first match in declaration order wins. A
            // 1536x2048 input matches IPAD_HD, while 2048x1536 matches nothing because only
            // portrait sizes are stored.
            foreach( Resolution checkResolution in _allResolutions ) {
                if( checkResolution.resolution.x == width &&
                    checkResolution.resolution.y == height ) {
                    
                    matchingResolution = checkResolution;
                    break;
                }
            }
            return matchingResolution;
        }

        public static Resolution getByGeneration( DeviceGeneration generation ) {
            Resolution resolution = null;
            generationDict.TryGetValue( generation, out resolution );
            return resolution;
        }

        public static Resolution currentResolution {
            get {
                // Only a non-null match is cached, so when the screen matches no entry, the search
                // repeats on every access.
                if( _currentResolution == null ) {
                    _currentResolution = getByResolution( Screen.currentResolution );
                }
                return _currentResolution;
            }
        }

        public static List<Resolution> allResolutions {
            get {
                // Returns the live list, so changes made by callers also change what
                // getByResolution searches.
                return _allResolutions;
            }
        }
    }
}
