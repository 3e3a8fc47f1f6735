/*
 * Sets up three character figures on the game board through strange's mediator pattern.
 * Registering CharacterAnimationMediator calls view.init. init subscribes to GROUP_COMPLETE on the
 * board's context dispatcher, then instantiates the green, pink and red prefabs from Resources,
 * parents them to the view, puts them on the board.uiFg layer and hides them. GreenCharacterView
 * keeps exactly one of three face renderers visible, starting with the smile, and plays its
 * Animation on Play.
 */
using UnityEngine;
using com.eltetro;
using Newtonsoft.Json;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.http.impl;
using strange.extensions.mediation.api;
using strange.extensions.signal.impl;
using com.eltetro.coc.protocol;
using strange.extensions.pool.impl;
using TransformTween.Utils;

namespace com.eltetro {
	public class CharacterAnimationMediator : EventMediator {		
		[Inject]
		public CharacterAnimationView view{get;set;}
		
		[Inject]
		public IGameModel model{get;set;}
		
		[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher crossContextDispatcher{get;set;}
		
		/// <summary>
		/// init runs here, after injection, so the listener and the characters exist only once the
		/// mediator is registered.
		/// </summary>
		public override void OnRegister ()
		{
			view.init();
		}
		
		public override void OnRemove (){
		}
		
	}

	public class CharacterAnimationView : EventView {

		GameObject greenGuy;
		GameObject pinkGuy;
		GameObject redGuy;


		public void init(){
			GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.GROUP_COMPLETE, PlayCharacterAnimation);

			this.AddGreenGuy();
			this.AddPinkGuy();
			this.AddRedGuy();
		}

		/// <summary>
		/// Removes the GROUP_COMPLETE listener that init added.
		/// </summary>
		public void OnDisable(){
			GameScene.BOARD.contextDispatcher.RemoveListener(GameBoardEvent.GROUP_COMPLETE, PlayCharacterAnimation);
		}

		/// <summary>
		/// Expects evt.data to be a GameBoardEventData carrying puzzleId; the as cast gives null
		/// for any other data type.
		/// </summary>
		void PlayCharacterAnimation(IEvent evt){
			var data = evt.data as GameBoardEventData;
			var pzid = data.puzzleId;

			switch (pzid) {
			case "baby":
				break;
			case "submarine":
				break;
			case "boat":
				break;
			case "dumbo":
					break;
			case "reef":
					break;
			case "deep":
					break;
			}
		}

		/// <summary>
		/// Each Add method loads a prefab from Resources and instantiates it under this view. The
		/// layer is set on the root object only, and the object stays inactive until its Play
		/// method shows it.
		/// </summary>
		void AddGreenGuy(){
			var prefab = Resources.Load ("ui/fx/greenguy", typeof(GameObject)) as GameObject;
			this.greenGuy = (GameObject)MonoBehaviour.Instantiate(prefab);
			greenGuy.transform.parent = this.transform;
			greenGuy.gameObject.layer = LayerMask.NameToLayer("board.uiFg");
			greenGuy.SetActive(false);
		}

		void AddPinkGuy(){
			var prefab = Resources.Load ("ui/fx/pinkguy", typeof(GameObject)) as GameObject;
			this.pinkGuy = (GameObject)MonoBehaviour.Instantiate(prefab);
			pinkGuy.transform.parent = this.transform;
			pinkGuy.gameObject.layer = LayerMask.NameToLayer("board.uiFg");
			pinkGuy.SetActive(false);
		}

		void AddRedGuy(){
			var prefab = Resources.Load ("ui/fx/redguy", typeof(GameObject)) as GameObject;
			this.redGuy = (GameObject)MonoBehaviour.Instantiate(prefab);
			redGuy.transform.parent = this.transform;
			redGuy.gameObject.layer = LayerMask.NameToLayer("board.uiFg");
			redGuy.SetActive(false);
		}

		/// <summary>
		/// Activates the object before calling Play and expects a GreenCharacterView on the prefab
		/// root; the pink and red methods follow the same pattern with their own view types.
		/// </summary>
		void PlayGreenguy(){
			greenGuy.SetActive(true);
			greenGuy.GetComponent<GreenCharacterView>().Play();
		}

		void PlayPinkguy(){
			pinkGuy.SetActive(true);
			pinkGuy.GetComponent<PinkCharacterView>().Play();
		}

		void PlayRedguy(){
			redGuy.SetActive(true);
			redGuy.GetComponent<RedCharacterView>().Play();
		}
	}

	public class GreenCharacterView : EventView{
		Transform happyTransform;
		Transform laughTransform;
		Transform smileTransform;

		/// <summary>
		/// Face parts are found by name at Start, so the prefab needs face/happy, face/laugh and
		/// face/smile, each with a Renderer.
		/// </summary>
		protected override void Start ()
		{
			base.Start();
			happyTransform = this.transform.Find("face").Find ("happy");
			laughTransform = this.transform.Find ("face").Find ("laugh");
			smileTransform = this.transform.Find ("face").Find ("smile");
			Smile();
		}

		/// <summary>
		/// Happy, Laugh and Smile each enable exactly one of the three face renderers and disable
		/// the other two.
		/// </summary>
		void Happy(){
			happyTransform.GetComponent<Renderer>().enabled = true;
			laughTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = false;
		}

		void Laugh(){
			happyTransform.GetComponent<Renderer>().enabled = false;
			laughTransform.GetComponent<Renderer>().enabled = true;
			smileTransform.GetComponent<Renderer>().enabled = false;
		}

		void Smile(){
			happyTransform.GetComponent<Renderer>().enabled = false;
			laughTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = true;
		}

		void PlaySound(){
			// Asks the main scene's dispatcher to play the sound keyed "awesome", passing
			// AudioCallback to be called back.
			SoundEventData data = new SoundEventData("awesome", AudioCallback);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}

		void AudioCallback(){}

		/// <summary>
		/// Plays the default clip of the Animation component on this object.
		/// </summary>
		public void Play(){
			this.transform.GetComponent<Animation>().Play();
		}

		void Disable(){
			this.transform.gameObject.SetActive(false);
		}
	}
}
