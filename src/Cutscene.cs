using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace SmashBox
{
    /// <summary>
    /// All things related to cutscenes and stories.
    /// </summary>
    public class Cutscene
    {
        /// <summary>
        /// The current typer for this cutscene.
        /// </summary>


        private Typer typer = new Typer();

        /// <summary>
        /// Empties the text queue, keeping the buffer clean for the next cutscene.
        /// </summary>

        public void Clear()
        {
            // The queue is null after the single-text Start, so it is checked before clearing.
            if (queue != null) queue.Clear();
            this.typer.Start("");
            wait = 0;
        }

        /// <summary>
        /// Resets the timer and initiates a speech bubble with the given text.
        /// Used for cutscenes that doesn't need much.
        /// </summary>

        public void Start(string text)
        {
            Clear();
            // A null queue marks a one-page cutscene, so Update ends the scene instead of popping
            // a next page.
            queue = null;
            this.typer.Start(text.Replace("\r", ""));
            wait = 0;
        }

        /// <summary>
        /// Starts a story made of several pages of text.
        /// </summary>

        public void Start(List<string> list)
        {
            Clear();
            this.queue = new Stack<string>();
            for (int i = list.Count - 1; i >= 0; i--) queue.Push(list[i]);
            // The list was pushed in reverse, so this pops the first page; an empty list throws
            // here.
            this.typer.Start(queue.Pop().Replace("\r", ""));
            wait = 0;
        }

        /// <summary>
        /// How long the finished text has been waiting.
        /// </summary>
        private double wait;

        /// <summary>
        /// A computed list of things to say. Created during Start.
        /// </summary>
        private Stack<string> queue;

        /// <summary>
        /// Updates the game and moves to the next step if all displayed.
        /// </summary>

        public void Update(double d)
        {
            // Update the typer.

            this.typer.Update(d);

            // Wait if it's finished.

            if (typer.finished) wait += d;

            // Should it end?

            if (wait > 8 || GameControls.StartTime == 1 || GameControls.JumpTime == 1 || GameControls.AttackTime == 1)
            {
                // Next one, or end

                if (queue == null || queue.Count <= 0) Transition.FadeOn(Core.state == Core.State.Intro ? (VoidDelegate)Core.ToGame : (VoidDelegate)Core.ToCredits);
                else
                {
                    // Ok, go to the next cutscene.

                    wait = 0;
                    // Later pages have their carriage returns removed, as the first page has.
                    this.typer.Start(queue.Pop().Replace("\r", ""));
                }
            }
        }

        /// <summary>
        /// Renders the cutscene screen.
        /// </summary>

        public void Render()
        {
            // Cover the background with black.

            Renderer.LowRes();
            // Flushes pending sprites so the black box covers everything drawn before it.
            Renderer.EndBatch();
            Renderer.ColorBox(0, 0, 424, 240, Color.Black, 1);
            Renderer.EndBatch();

            // Draw the text on top.

            this.typer.Draw(Data.fontSmall, new Rectangle(92, 24, 240, 200), Font.headcolor);
            // Flushes the text now so that later drawing cannot land underneath it.
            Renderer.EndBatch();
        }
    }
}
