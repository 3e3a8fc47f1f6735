/*
 * Connects the board's navigation view to the game. On register it listens for the view's clicks
 * and builds the view's items, and each click is routed by the clicked item's name. Home and aqua
 * buttons return the board to the menu; replay and next dispatch SHOW_PUZZLE across contexts with
 * the current or following puzzle id.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

using UnityEngine;

namespace com.eltetro {
  public class GameNavMediator : EventMediator {
    [Inject]
    public GameNavView view { get; set; }
    [Inject]
    public IGameModel model { get; set; }

    [Inject (ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher crossContextDispatcher { get; set; }

    public override void OnRegister () {
      view.dispatcher.AddListener (InputEvent.CLICK, OnNavItemClick);
      view.init ();
    }

    public override void OnRemove () {
      view.dispatcher.RemoveListener (InputEvent.CLICK, OnNavItemClick);
    }

    private void OnNavItemClick (IEvent evt) {
      string name = (string)evt.data;
      GameBoardView boardView = FindObjectOfType (typeof(GameBoardView)) as GameBoardView;
      // A click after the board has ceased activity is logged as an error, but it is still handled
      // below.
      if (boardView != null && boardView.CeaseAllActivities) {
        Debug.LogError ("<Error> Pressed a button after board ended. '" + name + "'");
      }
      if (name == "homeButton" || name == "aquaButton") {
        GameBoardView GBV = FindObjectOfType (typeof(GameBoardView)) as GameBoardView;
        GBV.ReturnToMenu (crossContextDispatcher);

      } else if (name == "replayButton") {
        crossContextDispatcher.Dispatch (MainEvent.SHOW_PUZZLE, model.puzzle.currentPuzzleId);
      } else if (name == "nextButton") {
        crossContextDispatcher.Dispatch (MainEvent.SHOW_PUZZLE, GetNextPuzzleId ());
      }
    }

    /// <summary>
    /// Maps the current puzzle to the next one: boat goes to submarine, submarine to herring, orca
    /// and reef repeat themselves, and any other id or a null id yields orca.
    /// </summary>
    string GetNextPuzzleId() {
      string result = null;
      string curr = model.puzzle.currentPuzzleId;

      if (curr != null)
      {
        switch (curr)
        {
          case "orca":
            result = "orca";
            break;
          case "boat":
            result = "submarine";
            break;
          case "submarine":
            result = "herring";
            break;
          case "reef":
            result = "reef";
            break;
        }
      }
      if (result == null)
        result = "orca";
      return result;
    }
  }
}
