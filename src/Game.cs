/*
 * Runs the campaign and custom levels as shared static state. New, Continue, SkipCurrent and
 * RestartCurrent start a fade. When the fade finishes, its callback builds or reloads the level
 * and calls StartLevel, which sets run. Update counts deaths, opens the death menu and moves on
 * when a level is finished. Stage 100 is a built-in final level, where eight ComputerPunched calls
 * start timed shaking, explosions, a fade to black and the ending cutscene.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
	public class Game
	{
		public static Level level = new Level();
		public static int lastPlayed = 0;
		public static int stage = 0;
		/// <summary>
		/// Used both as the stage number of the final level and as the death count that plays the
		/// scream sound.
		/// </summary>
		const int FinalLevel = 100;
		public static bool isDead = false;
		public static bool hardcore = false;
		public static double deadTime = 0;
		
		static int deaths = 0;
		/// <summary>
		/// Gates all of Update; cleared when a load or reload starts and set again by StartLevel.
		/// </summary>
		static bool run = false;
		static bool screamed = false;
		
		public static void Update(double d)
		{
			if (run && !Core.pauseMenu.IsOpen)
			{								
				if (level.Player.kill)
				{
					// isDead makes a death count once, even though kill stays true over many
					// updates.
					if (!isDead)
					{
						deaths ++;
						if (deaths >= FinalLevel && !screamed)
						{
							Sound.Play("screamer");
							screamed = true;
						}
						Progress.Current.Lost();
						isDead = true;
					}
					// deadTime does not grow in the Custom state, so there the death menu never
					// opens by itself.
					if (Core.state != Core.State.Custom)
						deadTime += d;
					if (!hardcore && deadTime > 3 && !Core.pauseMenu.IsOpen)
						Core.pauseMenu.Open("dead");
				}
				
				// A finished level in Gameplay records a win and loads the next stage; in any
				// other state it returns to the title screen's custom level picker.
				if (level.isFinished && !IsFinalLevel)
				{
					if (Core.state == Core.State.Gameplay)
					{
						Progress.Current.Won();
						LoadNextLevel();
					}
					else
					{
						Core.StartTitle();
						Core.ToTitle();
						Core.mainMenu.Open("pick custom");
					}
				}
				computerFlash -= d;
				if (IsFinalLevel && coreSmashes >= 8)
				{
					computerDestroyed = true;
					endFadeOut += d;
					
					shakeTimer -= d;
					// Toggles computerShake every .018 for as long as the destruction lasts.
					if (shakeTimer <= 0)
					{
						computerShake = !computerShake;
						shakeTimer = .018;
					}
					
					// After 1 unit of endFadeOut, an explosion appears at a random point within
					// 424 by 240 every .02, and a sound plays every .08.
					if (endFadeOut > 1)
					{
						explosionTicker -= d;
						if (explosionTicker <= 0)
						{
							level.Add(new Explosion("Explosion") { x = Core.random.Next(424), y = Core.random.Next(240) });
							explosionTicker = .02;
						}
					
						explosionNoiser -= d;
						if (explosionNoiser <= 0){
							Sound.Play("tnt");
							explosionNoiser = .08;}
					}
					
					// StartEndCutscene clears IsFinalLevel, so this block stops running once the
					// cutscene starts.
					if (endFadeOut > 12) StartEndCutscene();
				}
					
				Progress.Update(d);				
				
				level.Update(d);
			}
		}
		
		public static void Render()
		{
			Renderer.LowRes();
			
			level.Render();
			
			if (IsFinalLevel)
			{
				Renderer.ColorBox(8, 8, 160, 16, new Color(0,0,0,.6f), .99f);
				Renderer.EndBatch();
				Data.fontSmall.Draw("Factory Computer Core", 6, 12);
			}
			else if (Settings.info)
				DrawInfo();
		
			if (IsFinalLevel && endFadeOut > 8)
			{
				// Opacity rises by .25 per unit after 8, so endFadeOut 10 gives .5 and 12 gives
				// full black, when the cutscene starts.
				float a = (float)(endFadeOut - 8) * .25f;
				Renderer.ColorBox(0, 0, 1024, 1024, new Color(0,0,0,a), 1f);
				Renderer.EndBatch();
			}
		}
		
		static void DrawInfo()
		{
			int top = 4;
			int left = 4;
			
			if (Core.state == Core.State.Custom)
			{
				Renderer.ColorBox(left + 4, top + 4, 168, 24, new Color(0, 0, 0, .6f), 0.99f);
				Renderer.EndBatch();
				Data.fontSmall.Draw(level.name == "" ? "Custom Stage" : level.name, left, top + 6);
				Data.fontSmall.Draw("Time: " + TimeString(level.time), left, top + 18);
				return;
			}
			
			Renderer.ColorBox(left + 4, top + 4, 168, 24, new Color(0, 0, 0, .6f), 0.99f);
			Renderer.EndBatch();				
			// Shows stage - 1, so stage 5 displays as "04/99".
			Data.fontSmall.Draw("Stage " + (stage - 1).ToString("00") + "/99", left, top + 6);
			
			if (hardcore)
				Data.fontSmall.Draw("Hardcore Run " + Progress.hardcoreRuns, left + 64, top + 6);
			else
				Data.fontSmall.Draw("Runs: " + Progress.Current.runs, left + 88, top + 6);
				
			Data.fontSmall.Draw("Time: " + TimeString(level.time), left, top + 18);
			
			if (Progress.Current.fastest > 0)
				Data.fontSmall.Draw("Best: " + TimeString(Progress.Current.fastest), left + 88, top + 18);
			
			Renderer.ColorBox(Renderer.PixelWidth - 136, 8, 128, 24, new Color(0,0,0,.6f), 0.99f);
			Renderer.EndBatch();
			
			Data.fontSmall.Draw("Completion: " + Progress.percentage + "%", Renderer.PixelWidth - 140, top + 6);
			
			Renderer.ColorBox(Renderer.PixelWidth - 132, 26, 120, 1, Color.Gray, 0.99f);
			Renderer.ColorBox(Renderer.PixelWidth - 132, 26, (int)((Progress.percentage * .01) * 120), 1, Color.LightCyan, 0.999f);
		}

		/// <summary>
		/// For example, 75.5 gives minutes 1 and remainder "15.50", which becomes "1:15:50"; 5.25
		/// gives "05:25" with no minutes part.
		/// </summary>
		static string TimeString(double d)
		{
			int minutes = (int)(d / 60d);
			return (minutes > 0 ? minutes.ToString() + ":" : "") + (d % 60d).ToString("00.00").Replace('.',':');
		}
		
		public static void New()
		{
			if (hardcore) Progress.hardcoreRuns ++;
			stage = 0;
			screamed = false;
			deaths = 0;
			LoadNextLevel();
		}
		
		/// <summary>
		/// LoadNextLevel increments stage before building the level, so Continue(3) loads stage 4.
		/// </summary>
		public static void Continue(int level)
		{
			hardcore = false;
			stage = level;
			LoadNextLevel();
		}
		
		public static void SkipCurrent()
		{		
			// Hardcore never skips; otherwise a skip is allowed if the stage was skipped before,
			// skips remain, or it has been won. Only an unwon stage is marked as skipped.
			if (hardcore || (!Progress.Current.skipped && Progress.SkipsRemaining <= 0 && Progress.Current.wins <= 0))
				return;
			
			if (Progress.Current.wins <= 0)
				Progress.Current.skipped = true;
				
			LoadNextLevel();
		}
		
		public static void RestartCurrent()
		{		
			// A restart counts as a run only when the player is not already dead.
			if (!isDead)
				Progress.Current.runs ++;
			
			ReloadLevel();
		}
		
		public static void LoadCustom(Atom data)
		{
			BackgroundSequence.Randomize();
			
			if (!data.Has("name"))
				data.Add("name", data.name);
			else
			if (Core.StringIsBlank((string)data["name"]))
				data["name"].value = data.name;
			
			level = new Level(data);
			
			Transition.FadeOff(StartLevel);
		}
		
		static void LoadNextLevel()
		{
			// The fade calls ActionLoadNextLevel; clearing run freezes Update until StartLevel
			// runs again.
			Transition.FadeOn(ActionLoadNextLevel);
			run = false;
			screamed = false;
			deaths = 0;
			Core.pauseMenu.Close();
		}
		
		public static bool IsFinalLevel = false;
		
		static void ActionLoadNextLevel()
		{
			IsFinalLevel = false;
			Core.SetState(Core.State.Gameplay);
			stage ++;
			if (stage == FinalLevel)
				LoadFinalLevel();
			else
			{	
				BackgroundSequence.Randomize();
				level = new Level(Data.GameAtom(stage));
			}
			StartLevel();
			Transition.FadeOff(StartLevel);
		}
		
		static void ReloadLevel()
		{
			Transition.FadeOn(ActionReloadLevel);
			run = false;
			Core.pauseMenu.Close();
		}
		
		static void ActionReloadLevel()
		{
			// In hardcore mode a reload goes back to stage 1 and counts a new hardcore run instead
			// of reloading the current level.
			if (hardcore)
			{
				stage = 0;
				Progress.hardcoreRuns ++;
				LoadNextLevel();
				return;
			}
			level.Reload();
			Transition.FadeOff(StartLevel);
		}
		
		public static void StartLevel()
		{
			isDead = false;
			deadTime = 0;
			lastPlayed = stage;
			Core.pauseMenu.Close();
			Progress.Start();
			run = true;
		}
		
		public static bool computerDestroyed = false;
		static double endFadeOut = 0;
		static double explosionTicker = 0;
		static double explosionNoiser = 0;
		static double shakeTimer = 0;
		public static bool computerShake = false;
		public static double computerFlash = 0;
		
		static int coreSmashes = 0;
		
		/// <summary>
		/// The final level is built in code: 424 wide, three platforms in a row and the player;
		/// coreSmashes and the end timers start at zero.
		/// </summary>
		static void LoadFinalLevel()
		{
			IsFinalLevel = true;
			endFadeOut = 0;
			coreSmashes = 0;
			computerDestroyed = false;
			explosionNoiser = explosionTicker = 0;
			
			level = new Level() { width = 424 };
			level.Add(new Platform() { x = 160, y = 168 });
			level.Add(new Platform() { x = 192, y = 168 });
			level.Add(new Platform() { x = 224, y = 168 });
			
			level.Add(new Player() { y = 192 });
		}
		
		static void StartEndCutscene()
		{
			IsFinalLevel = false;
			Core.cutscene.Start(new List<string>() {Scribe.Strip(Scribe.Read("Content/ending1.txt")), Scribe.Strip(Scribe.Read("Content/ending2.txt"))});
			Core.SetState(Core.State.Ending);
		}
		
		/// <summary>
		/// Each call counts one hit and sets a 0.1 flash; the eighth hit starts the destruction
		/// sequence in Update.
		/// </summary>
		public static void ComputerPunched()
		{
			coreSmashes ++;
			
			Sound.Play("boxhit");
			computerFlash = 0.1;
		}
	}
}
