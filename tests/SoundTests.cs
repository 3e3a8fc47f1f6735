/*
 * Drives the sound service through the main context's dispatcher and through SoundEventData's own
 * Play and Stop, then checks the AudioSource channels found by name in the scene. Each test boots
 * the game, most step five frames before playing, and simulated time from EngineHost is advanced
 * to land just before or after clip ends, fades and callbacks. Voice-over behaviour follows the
 * PlayerVoiceOver player pref, which the tests set to the strings "True" or "False" before
 * playing.
 */
using System.Collections.Generic;
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using Xunit;

namespace Game.Tests
{
	/// <summary>The sound service on the main context's dispatcher.</summary>
	public class SoundTests
	{
		/// <summary>
		/// Looks a channel up by GameObject name; if no object has that name, GameObject.Find
		/// returns null and the GetComponent call throws.
		/// </summary>
		private static AudioSource Channel(string name)
		{
			return GameObject.Find(name).GetComponent<AudioSource>();
		}

		[Fact]
		public void PlayPlaysTheSoundsClipOnSoundFXAndCallsBackWhenItEnds()
		{
			Boot.Start();
			EngineHost.Step(5);
			// A clip of exactly 2 seconds, registered under the sfx path, so the 1.9 s and 0.2 s
			// steps below fall on either side of its end.
			AudioClip clip = new AudioClip();
			clip.length = 2f;
			EngineHost.RegisterAsset("sounds/sfx/click", clip);
			bool done = false;

			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, new SoundEventData("click", () => done = true));
			// At 1.9 s the clip is still playing and the callback has not run; the next 0.2 s (2.1
			// s in all) passes its end, so the channel stops and done becomes true.
			EngineHost.RunFor(1.9f);

			Assert.True(Channel("SoundFX").isPlaying);
			Assert.False(done);
			EngineHost.RunFor(0.2f);
			Assert.False(Channel("SoundFX").isPlaying);
			Assert.True(done);
		}

		[Fact]
		public void VoiceOversGetTheLanguageFolderFollowTheSettingAndDoNotRestart()
		{
			Boot.Start();
			EngineHost.Step(5);
			IGameModel model = GameScene.MAIN.context.GetComponent<IGameModel>();
			int calls = 0;
			// With voice-overs off, the sound still resolves to the English language folder, but
			// VOChannel stays silent and the callback never runs.
			PlayerPrefs.SetString("PlayerVoiceOver", "False");

			new SoundEventData("awesome", () => calls++).Play();
			EngineHost.RunFor(1.5f);

			Assert.Equal("sounds/vo/English/awesome", model.sound.GetSound("awesome").url);
			Assert.False(Channel("VOChannel").isPlaying);
			Assert.Equal(0, calls);

			PlayerPrefs.SetString("PlayerVoiceOver", "True");
			new SoundEventData("awesome", () => calls++).Play();
			EngineHost.RunFor(0.5f);
			Assert.True(Channel("VOChannel").isPlaying);
			// Repeating the voice-over while it plays must not restart it: 1.1 s after the first
			// play the channel is silent and only the first callback has counted.
			new SoundEventData("awesome").Play();
			EngineHost.RunFor(0.6f);

			Assert.Equal("sounds/vo/English/awesome", model.sound.GetSound("awesome").url);
			Assert.False(Channel("VOChannel").isPlaying);
			Assert.False(Channel("SoundFX").isPlaying);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void ALoopFadesInKeepsAcrossLoadsAndKillFadesItOutBeforeItStops()
		{
			Boot.Start();
			IEventDispatcher main = GameScene.MAIN.contextDispatcher;

			// Fades from 0.25 to 0.8 over 1 s: the volume starts at 0.25, is part way at 0.5 s,
			// and has reached 0.8 by 1.2 s, while the scene load to "movie" leaves the loop's
			// object under SoundFX in place.
			main.Dispatch(SoundLoopEvent.PLAY, new SoundLoopData("surf", fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeInFrom: 0.25f, fadeTo: 0.8f, fadingTime: 1f));
			AudioSource surf = GameObject.Find("SoundFX").transform.Find("surf").GetComponent<AudioSource>();
			Assert.Equal(0.25f, surf.volume);
			EngineHost.RunFor(0.5f);
			Assert.Equal("movie", Application.loadedLevelName);
			Assert.InRange(surf.volume, 0.3f, 0.75f);
			EngineHost.RunFor(0.7f);
			Assert.Equal(0.8f, surf.volume);
			Assert.True(surf.isPlaying);

			// KILL fades out: still playing mid-fade at 0.5 s, and by 1.1 s the object is
			// destroyed, which Unity's overloaded equality reports as null.
			main.Dispatch(SoundLoopEvent.KILL, new SoundLoopData("surf", fadeMode: SoundLoopData.FadeMode.EaseInOut));
			EngineHost.RunFor(0.5f);
			Assert.True(surf.isPlaying);
			Assert.InRange(surf.volume, 0.1f, 0.7f);
			EngineHost.RunFor(0.6f);
			Assert.True(surf == null);

			main.Dispatch(SoundLoopEvent.PLAY, new SoundLoopData("highlife"));
			// A loop can also be ended through SoundEventData.Stop, which removes its child object
			// within one frame.
			new SoundEventData("highlife").Stop();
			EngineHost.Step(1);
			Assert.Null(GameObject.Find("SoundFX").transform.Find("highlife"));
		}

		[Fact]
		public void StopVoiceOversStopsTheVoiceChannelAndStopAllSparesNomuteChannel()
		{
			Boot.Start();
			EngineHost.Step(5);
			PlayerPrefs.SetString("PlayerVoiceOver", "True");
			IEventDispatcher main = GameScene.MAIN.contextDispatcher;
			new SoundEventData("awesome").Play();
			new SoundEventData("click").Play();
			new SoundEventData("genericpositive", singleChannel: "NomuteChannel").Play();
			main.Dispatch(SoundLoopEvent.PLAY, new SoundLoopData("surf"));
			EngineHost.Step(1);

			// STOP_VOICE_OVERS only silences VOChannel; STOP_ALL then stops SoundFX and removes
			// the surf loop, but the clip sent to NomuteChannel keeps playing.
			main.Dispatch(SoundEvent.STOP_VOICE_OVERS);
			Assert.False(Channel("VOChannel").isPlaying);
			Assert.True(Channel("SoundFX").isPlaying);

			main.Dispatch(SoundEvent.STOP_ALL);
			EngineHost.Step(1);
			Assert.False(Channel("SoundFX").isPlaying);
			Assert.Null(GameObject.Find("SoundFX").transform.Find("surf"));
			Assert.True(Channel("NomuteChannel").isPlaying);
		}

		[Fact]
		public void ABoardEventPlaysTheClipsOfSoundMediatorsTablesInTurn()
		{
			Boot.Start();
			EngineHost.Step(5);
			PlayerPrefs.SetString("PlayerVoiceOver", "True");
			List<string> played = new List<string>();
			// Records each SoundID played, in the order the PLAY events are dispatched.
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, (IEvent e) => played.Add(((SoundEventData)e.data).SoundID));
			// As StartGameBoardCommand records the board context's dispatcher.
			GameScene.BOARD.contextDispatcher = new EventDispatcher();
			// After GAME_BOARD_ACTIVE, a completed piece plays the piece clip and the
			// puzzle-specific clip at once, and the description clip only after about a second.
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.GAME_BOARD_ACTIVE);

			GameScene.BOARD.contextDispatcher.Dispatch(GameBoardEvent.PIECE_COMPLETE, new GameBoardEventData { puzzleId = "orca", frameId = "frame0", groupId = "orca blow hole", pieceId = "blowhole" });
			Assert.Equal(new[] { "blowhole", "orca_blowhole" }, played);
			EngineHost.RunFor(1.1f);
			Assert.Equal(new[] { "blowhole", "orca_blowhole", "orca_blowhole_desc" }, played);
			Assert.True(Channel("VOChannel").isPlaying);

			// Deactivating the board stops the voice-over that the description clip started.
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.GAME_BOARD_INACTIVE);
			Assert.False(Channel("VOChannel").isPlaying);
		}
	}
}
