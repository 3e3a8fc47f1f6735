/*
 * Keeps one process-wide registry of scenes, each built with an id, an index and a path. The
 * constructor creates the static lookup tables the first time it runs and appends the scene to a
 * list in creation order; the id and index setters then register it by key. The context,
 * dispatcher and view setters, assigned later, add reverse lookups that map those objects back to
 * their scene. The static getters and the all-scene lists read this shared state, so a Scene must
 * be constructed before any of them is used.
 */
using System.Collections.Generic;

using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
	
	public class Scene
    {
		/// <summary>
		/// Static lookup tables shared by every Scene, each filled only by its matching property
		/// setter.
		/// </summary>
		private static Dictionary<string, Scene> idDict;
		private static Dictionary<int, Scene> indexDict;
		private static Dictionary<IContext, Scene> contextDict;
		private static Dictionary<IEventDispatcher, Scene> contextDispatcherDict;
		private static Dictionary<GameObject, Scene> contextViewDict;

		private static List<Scene> _allScenes;

		private string _id;
		private int _index;
		private string _path;

		private IContext _context;
		private IEventDispatcher _contextDispatcher;
		private GameObject _contextView;

		public Scene(string id, int index, string path) {
			if(idDict == null) {
				Scene.idDict = new Dictionary<string, Scene>();
			}
			if(indexDict == null) {
				Scene.indexDict = new Dictionary<int, Scene>();
			}
			if(contextDict == null) {
				Scene.contextDict = new Dictionary<IContext, Scene>();
			}
			if(contextDispatcherDict == null) {
				Scene.contextDispatcherDict = new Dictionary<IEventDispatcher, Scene>();
			}
			if(contextViewDict == null) {
				Scene.contextViewDict = new Dictionary<GameObject, Scene>();
			}
			if(_allScenes == null) {
				_allScenes = new List<Scene>();
			}

			// The scene joins _allScenes before its keys are registered, so a duplicate or null
			// id, or a duplicate index, throws from the setter but leaves the scene in the list.
			Scene._allScenes.Add(this);

			this.id = id;
			this.index = index;
			this.path = path;
		}

		#region BEGIN Cross Scene Dispatcher
		/// <summary>
		/// Static and shared by all scenes; nothing in this class assigns it.
		/// </summary>
		public static IEventDispatcher crossContextDispatcher {
			get;
			set;
		}
		#endregion  END  Cross Scene Dispatcher

		#region BEGIN Identification properties
		/// <summary>
		/// Dictionary.Add throws on a duplicate or null key, and reassigning the id adds the new
		/// key while the old one still maps to this scene.
		/// </summary>
		public string id { 
			get { return _id;  }
			set {
				_id = value;
				idDict.Add(value, this);
			}
		}

		public int index { 
			get { return _index;  }
			set {
				_index = value;
				indexDict.Add(value, this);
			}
		}

		public string path { 
			get { return _path;  }
			set { _path = value; }
		}

		/// <summary>
		/// An id of "Menu" gives "Menu.unity".
		/// </summary>
		public string fileName {
			get { return id + ".unity"; }
		}

		/// <summary>
		/// The two parts are joined directly, so path must end with its own separator:
		/// "Assets/Scenes/" gives "Assets/Scenes/Menu.unity".
		/// </summary>
		public string pathWithFileName {
			get { return path + fileName; }
		}
		#endregion  END  Identification properties

		#region BEGIN Getters
		/// <summary>
		/// Returns null for an unknown id, and throws if the id is null or no Scene has been
		/// constructed yet.
		/// </summary>
		public static Scene getById(string id) {
			Scene scene = null;
			idDict.TryGetValue(id, out scene);
			return scene;
		}

		public static Scene getByIndex(int index) {
			Scene scene = null;
			indexDict.TryGetValue(index, out scene);
			return scene;
		}

		public static Scene getByContext(IContext context) {
			Scene scene = null;
			contextDict.TryGetValue(context, out scene);
			return scene;
		}

		public static Scene getByContextDispatcher(IEventDispatcher contextDispatcher) {
			Scene scene = null;
			contextDispatcherDict.TryGetValue(contextDispatcher, out scene);
			return scene;
		}

		public static Scene getByContextView(GameObject contextView) {
			Scene scene = null;
			contextViewDict.TryGetValue(contextView, out scene);
			return scene;
		}
		#endregion END Getters

		#region BEGIN Globals
		/// <summary>
		/// Returns the shared list itself rather than a copy, so changes to it change the registry;
		/// it is null until the first scene exists.
		/// </summary>
		public static List<Scene> allScenes {
			get { return _allScenes; }
		}
		/// <summary>
		/// Each call builds a new list, in creation order.
		/// </summary>
		public static List<string> allSceneIds {
			get{ 
				var list = new List<string>();
				foreach (Scene scene in _allScenes) {
					list.Add(scene.id);
				}
				return list;
			}
		}
		public static List<int> allSceneIndexes {
			get { 
				var list = new List<int>();
				foreach (Scene scene in _allScenes) {
					list.Add(scene.index);
				}
				return list;
			}
		}
		public static List<string> allScenePaths {
			get { 
				var list = new List<string>();
				foreach (Scene scene in _allScenes) {
					list.Add(scene.path);
				}
				return list;
			}
		}
		public static List<string> allSceneFileNames {
			get { 
				var list = new List<string>();
				foreach (Scene scene in _allScenes) {
					list.Add(scene.fileName);
				}
				return list;
			}
		}
		public static List<string> allScenePathsWithFileName {
			get { 
				var list = new List<string>();
				foreach (Scene scene in _allScenes) {
					list.Add(scene.pathWithFileName);
				}
				return list;
			}
		}
		#endregion END Globals

		#region BEGIN Context
		/// <summary>
		/// Works like the id setter: each context, dispatcher or view can be registered to only one
		/// scene, and a null value throws.
		/// </summary>
		public IContext context {
			get { return _context;  }
			set {
				_context = value;
				contextDict.Add(value, this);
			}
		}
		public IEventDispatcher contextDispatcher { 
			get { return _contextDispatcher;  }
			set {
				_contextDispatcher = value;
				contextDispatcherDict.Add(value, this);
			}
		}
		public GameObject contextView { 
			get { return _contextView;  }
			set {
				_contextView = value;
				contextViewDict.Add(value, this);
			}
		}
		#endregion END Context
		
    }
}
