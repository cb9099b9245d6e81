/*
 * Runs the game loop as a Game subclass reached through static members, and holds the current
 * State and four shared MenuControllers. The constructor records the instance. Initialize
 * registers the input components, and LoadContent loads data and builds the menus, game, editor
 * and cutscene that Update and Draw rely on. Each Update advances the menus, then only the
 * subsystem that matches the state, while audio, transitions, background and splash tick every
 * frame. Draw renders the scene and its allowed menus in low resolution, stretches that to the
 * screen, then layers the overlays.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox {
  public class Core : Microsoft.Xna.Framework.Game {

    public static bool Debug = false;
    /// <summary>
    /// Set by the constructor, so Instance, Add and ContentManager throw a NullReferenceException
    /// if used before a Core exists.
    /// </summary>
    private static Core instance;
    public static Core Instance { get { return instance; } }

    public static void Add(GameComponent component) {
      Instance.Components.Add(component);
    }

    public static ContentManager ContentManager { get { return instance.Content; } }

    // The different states the game can currently be in.
    public enum State { Splash, Title, Gameplay, Editor, Intro, Ending, Custom }

    // This default game state will be used.
    public static State state = State.Title;

    public static Random random = new Random();

    /// <summary>
    /// Length in seconds of the most recent frame, overwritten each Update.
    /// </summary>
    public static double elapsed = 0;

    public Core() {
      IsMouseVisible = Debug;

      instance = this;

      Renderer.Initialize();

      Content.RootDirectory = @"Content/";
    }

    /// <summary>
    /// Input and the four pads are added before base.Initialize so the framework initializes them
    /// along with the other components.
    /// </summary>
    protected override void Initialize() {
      Components.Add(new Input());
      Components.Add(Pad.One);
      Components.Add(Pad.Two);
      Components.Add(Pad.Three);
      Components.Add(Pad.Four);

      Level.GenerateBuckets();
      base.Initialize();
    }

    protected override void LoadContent() {
      Renderer.LoadTextures();

      Data.Load();
      Progress.Load();
      Settings.Load();

      Briefcase.Data.List("maps", CustomLevel.SetCustomLevelFiles);

      mainMenu = new MenuController();
      mainMenu.Menus = Menus.Main;

      pauseMenu = new MenuController();
      pauseMenu.Menus = Menus.Pause;

      editMenu = new MenuController();
      editMenu.Menus = Menus.Editor;

      testMenu = new MenuController();
      testMenu.Menus = Menus.Testing;

      // Only the main menu starts visible; the other three wait for a state change or button to
      // open them.
      pauseMenu.Hide();
      editMenu.Hide();
      testMenu.Hide();

      game = new Game();

      editor = new Editor();

      cutscene = new Cutscene();
    }

    protected override void UnloadContent() { }

    protected override void Update(GameTime time) {
      base.Update(time);

      // d and elapsed hold the same seconds value; d is passed down to every subsystem below.
      double d = (time.ElapsedGameTime).TotalSeconds;
      elapsed = time.ElapsedGameTime.TotalSeconds;

      // Overrides the constructor's Debug-based setting every frame, so the cursor is shown once
      // Update runs.
      IsMouseVisible = true;

      // While the splash blocks the title, menus and play are frozen, but the scroll, audio,
      // transitions and splash below still advance.
      if (!Splash.BlockTitle) {
        if (!exit) {
          //menus
          if (state == State.Title && !mainMenu.IsOpen)
            mainMenu.Open("root");

          UpdatePauseButton();

          mainMenu.Update(d);

          // The pause menu is skipped in the editor; the edit and test menus are skipped in
          // Gameplay and Custom.
          if (state != State.Editor)
            pauseMenu.Update(d);

          if (state != State.Gameplay && state != State.Custom) {
            editMenu.Update(d);
            testMenu.Update(d);
          }


          // Any state other than Intro or Ending discards cutscene content, so leaving those
          // states ends the cutscene.
          if (state != State.Intro && state != State.Ending)
            cutscene.Clear();

          // Gameplay and Custom both run the static Game.Update; the editor and cutscene use their
          // own instances.
          if (state == State.Gameplay || state == State.Custom)
            Game.Update(d);
          else if (state == State.Editor)
            editor.Update(d);
          else if (state == State.Intro || state == State.Ending)
            cutscene.Update(d);

        } //exit
        else {
          // After Quit, everything inside this block stops and the game exits once more than 0.4
          // seconds have accumulated.
          exitTimer += d;
          if (exitTimer > 0.4) Exit();
        }
      }

      // Scrolls 64 units per second in every state, e.g. a 1/60 s frame adds about 1.07; Draw
      // truncates it to an int.
      titleScroll += d * 64;

      Sound.UpdateAll(d);

      Music.GameMusic = state != Core.State.Title;
      Music.Update(d);

      Transition.Update(d);
      BackgroundSequence.Update(d);

      Splash.Update(d);

      // Forces a full garbage collection at the end of every frame.
      System.GC.Collect();
    }

    //shortcuts for pausing
    private static void UpdatePauseButton() {
      //pause key to pause game
      if (state == Core.State.Gameplay || state == Core.State.Custom)
        if (!Game.isDead && !pauseMenu.IsOpen) {
          // The else below binds to this inner if, so both branches apply only in Gameplay or
          // Custom with the pause menu closed; while alive, Start or Back opens pause.
          if (GameControls.StartTime == 1 || GameControls.BackTime == 1)
            pauseMenu.Start();
        }
        else if (Game.isDead && !pauseMenu.IsOpen) {
          // When dead, Start, Back, Jump or Attack calls Game.RestartCurrent instead of pausing.
          if (GameControls.StartTime == 1 || GameControls.BackTime == 1 || GameControls.JumpTime == 1 || GameControls.AttackTime == 1)
            Game.RestartCurrent();
        }

      //editor menus
      if (state == Core.State.Editor) {
        // Back toggles test play unless the edit menu blocks it; Start is handled only when Back
        // did not fire this frame.
        if (EditControls.Back == 1 && !editMenu.BlockBack) {
          if (editor.testing)
            editor.StopTest();
          else
            editor.StartTest();
        }
        else if (EditControls.Start == 1 && !editMenu.IsOpen) {
          if (!editor.testing)
            editMenu.Open("editor");
          else {
            // During a test, Start restarts the test if the simulated player is flagged kill, and
            // otherwise opens the test pause menu.
            if (editor.sim.Player.kill)
              editor.StartTest();
            else
              testMenu.Open("test pause");
          }
        }
      }
    }

    //toggle gamestate
    public static void SetState(State state) {
      // Re-entering the current state does nothing, so no menu is reopened or closed.
      if (Core.state == state)
        return;

      // Title opens the root menu and closes the rest, and Editor and Gameplay close all four;
      // other states only change the value and leave the menus as they are.
      if (state == State.Title) {
        mainMenu.Open("root");
        pauseMenu.Close();
        editMenu.Close();
        testMenu.Close();
      }
      else if (state == State.Editor) {
        mainMenu.Close();
        pauseMenu.Close();
        editMenu.Close();
        testMenu.Close();
      }
      else if (state == State.Gameplay) {
        mainMenu.Close();
        pauseMenu.Close();
        editMenu.Close();
        testMenu.Close();
      }

      Core.state = state;
    }

    public static void Quit() {
      Instance.exit = true;
    }

    public static void ToGame() {
      SetState(State.Gameplay);
      Game.New();
    }

    /// <summary>
    /// Assigns the state directly instead of through SetState, opens the credits page and fades the
    /// transition off.
    /// </summary>
    public static void ToCredits() {
      Game.IsFinalLevel = false;
      state = State.Title;

      mainMenu.Open("credits");

      pauseMenu.Close();
      editMenu.Close();
      testMenu.Close();

      Transition.FadeOff(null);
    }

    public static void ToCutscene() {
      cutscene.Clear();
      cutscene.Start(Scribe.Strip(Scribe.Read(@"Content\intro.txt")));
      SetState(State.Intro);
    }

    public static void StartTitle() {
      SetState(Core.State.Title);
      BackgroundSequence.Randomize();
    }

    public static void ToTitle() {
      mainMenu.Start();
    }

    /// <summary>
    /// Bypasses SetState, so no menus are closed here.
    /// </summary>
    public static void ToEditor() {
      state = State.Editor;
    }

    public static void CloseMenus() {
      mainMenu.Close();
      pauseMenu.Close();
      editMenu.Close();
      testMenu.Close();
    }

    /// <summary>
    /// Clears in both FullRes and LowRes modes, then draws the state's scene and menus in LowRes.
    /// </summary>
    protected override void Draw(GameTime gameTime) {
      Renderer.FullRes();
      Renderer.Clear(Color.Black);

      Renderer.LowRes();
      Renderer.Clear(Color.Black);

      if (state == State.Title)
        Background.Draw((int)titleScroll);
      else if (state == State.Editor) 
        editor.Render();
      else if (state == State.Intro || state == State.Ending)
        cutscene.Render();
      else
        Game.Render();

      // No menus draw during Intro; edit and test menus are hidden only in Gameplay, so they still
      // draw in Custom.
      if (state != State.Intro) {
        mainMenu.Draw();

        if (state != State.Editor)
          pauseMenu.Draw();

        if (state != State.Gameplay) {
          editMenu.Draw();
          testMenu.Draw();
        }
      }

      Renderer.EndBatch();

      // The low-resolution frame is stretched onto the screen; the ring overlay, transition and
      // splash draw after it, on top.
      Renderer.FillScreenWith(Renderer.gameRender);

      Renderer.Present();

      if (state == State.Editor)
        editor.DrawRingOverlay();

      Renderer.EndBatch();

      Transition.Draw();

      Renderer.EndBatch();

      // Resets to the back buffer before the splash draws.
      Renderer.GraphicsDevice.SetRenderTarget(null);

      Splash.Draw();

      base.Draw(gameTime);
    }
    public static bool StringIsBlank(string s) {
      return string.IsNullOrWhiteSpace(s);
    }

    public static MenuController mainMenu;
    public static MenuController pauseMenu, editMenu, testMenu;

    public static Game game;
    public static Editor editor;
    public static Cutscene cutscene;

    private double titleScroll;

    //quitting
    bool exit;
    double exitTimer;
  }
}
