/*
 * Turns frame-by-frame polling of one player's GamePad into events. Update reads the current state
 * and compares it with the state kept from the previous poll. A button or DPad direction that goes
 * from Released to Pressed raises a pressed event, and the reverse raises a released event. A
 * thumbstick axis past a threshold raises a direction event, limited per stick by a minimum
 * interval. Both constructors run Initialise, which checks the sensitivity and takes the first
 * snapshot. SilentUpdate moves that snapshot and the stick timers forward without raising
 * anything.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QuizQuest.Core
{
    /// <summary>
    /// A class for monitoring GamePad events - similar to how the MouseState class works.
    /// </summary>
    public class ControllerHandler
    {
        #region Delegates
        /// <summary>
        /// Every event passes the PlayerIndex this handler polls, so a subscriber attached to
        /// several handlers can tell which player acted.
        /// </summary>
        public event Action<PlayerIndex> OnButtonAPressed;
        public event Action<PlayerIndex> OnButtonBPressed;
        public event Action<PlayerIndex> OnButtonXPressed;
        public event Action<PlayerIndex> OnButtonYPressed;
        public event Action<PlayerIndex> OnButtonStartPressed;
        public event Action<PlayerIndex> OnButtonBackPressed;
        public event Action<PlayerIndex> OnButtonBigButtonPressed;
        public event Action<PlayerIndex> OnButtonUpPressed;
        public event Action<PlayerIndex> OnButtonDownPressed;
        public event Action<PlayerIndex> OnButtonLeftPressed;
        public event Action<PlayerIndex> OnButtonRightPressed;
        public event Action<PlayerIndex> OnButtonAReleased;
        public event Action<PlayerIndex> OnButtonBReleased;
        public event Action<PlayerIndex> OnButtonXReleased;
        public event Action<PlayerIndex> OnButtonYReleased;
        public event Action<PlayerIndex> OnButtonStartReleased;
        public event Action<PlayerIndex> OnButtonBackReleased;
        public event Action<PlayerIndex> OnButtonBigButtonReleased;
        public event Action<PlayerIndex> OnButtonUpReleased;
        public event Action<PlayerIndex> OnButtonDownReleased;
        public event Action<PlayerIndex> OnButtonLeftReleased;
        public event Action<PlayerIndex> OnButtonRightReleased;
        /// <summary>
        /// Unlike button events, stick events repeat while the stick stays deflected, at most once
        /// per StickInterval for each stick.
        /// </summary>
        public event Action<PlayerIndex> OnLeftStickLeft;
        public event Action<PlayerIndex> OnLeftStickRight;
        public event Action<PlayerIndex> OnLeftStickUp;
        public event Action<PlayerIndex> OnLeftStickDown;
        public event Action<PlayerIndex> OnRightStickLeft;
        public event Action<PlayerIndex> OnRightStickRight;
        public event Action<PlayerIndex> OnRightStickUp;
        public event Action<PlayerIndex> OnRightStickDown;
        #endregion

        #region Fields
        private readonly PlayerIndex Index;
        /// <summary>
        /// Edges are found against this snapshot, so a press and release that both happen between
        /// two polls raise no event at all.
        /// </summary>
        private GamePadState previousState;
        /// <summary>
        /// Milliseconds; Update converts it with TimeSpan.FromMilliseconds.
        /// </summary>
        public const int DefaultStickInterval = 500;
        private readonly float StickInterval;
        /// <summary>
        /// An axis must exceed 1 minus sensitivity, so the default 0.7 needs a deflection above
        /// roughly 0.3 in either direction.
        /// </summary>
        public const float DefaultStickSensitivity = 0.7f;
        private readonly float StickSensitivity;
        /// <summary>
        /// Left and right sticks are throttled independently. Both start at zero, so no stick event
        /// fires until total game time passes the interval.
        /// </summary>
        private TimeSpan previousLeftStickTime;
        private TimeSpan previousRightStickTime;
        #endregion

        #region Properties
        public bool HasBigButton
        {
            // Queries the capabilities on every read rather than caching them.
            get { return GamePad.GetCapabilities(Index).HasBigButton; }
        }

        public PlayerIndex PlayerIndex
        {
            get { return Index; }
        }
        #endregion

        public ControllerHandler(PlayerIndex index)
        {
            this.Index = index;
            this.StickInterval = DefaultStickInterval;
            this.StickSensitivity = DefaultStickSensitivity;
            Initialise();
        }

        /// <summary>
        /// Initialise throws if sensitivity is outside 0 to 1, but interval is not range-checked.
        /// </summary>
        public ControllerHandler(PlayerIndex index, int interval, float sensitivity)
        {
            this.Index = index;
            this.StickInterval = interval;
            this.StickSensitivity = sensitivity;
            Initialise();
        }

        /// <summary>
        /// Resets both stick timers to now and makes the current state the baseline. Calling this
        /// instead of Update drops every transition since the last poll, and blocks stick events
        /// for one full interval.
        /// </summary>
        public void SilentUpdate(GameTime gameTime)
        {
            previousLeftStickTime = gameTime.TotalGameTime;
            previousRightStickTime = gameTime.TotalGameTime;
            previousState = GamePad.GetState(Index);
        }

        public void Update(GameTime gameTime)
        {
            GamePadState currentState = GamePad.GetState(Index);
            // Sensitivity 0.7 gives 0.3 here; sensitivity 1 gives 0, so any nonzero deflection
            // counts; 0 gives 1, which the strict comparisons below can never exceed, so stick
            // events never fire.
            float stickDeadZone = 1 - StickSensitivity;

            // The test is strict. With 500 ms and an event at 1000 ms, the next left-stick event
            // can only fire after 1500 ms.
            if (gameTime.TotalGameTime - previousLeftStickTime > TimeSpan.FromMilliseconds(StickInterval))
            {
                // All four directions are tested against the same window, so a diagonal past the
                // threshold on both axes fires two events in one call. A direction with no
                // subscriber does not restart the timer.
                if (currentState.ThumbSticks.Left.X > stickDeadZone && OnLeftStickRight != null)
                {
                    OnLeftStickRight(Index);
                    previousLeftStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Left.X < -stickDeadZone && OnLeftStickLeft != null)
                {
                    OnLeftStickLeft(Index);
                    previousLeftStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Left.Y > stickDeadZone && OnLeftStickUp != null)
                {
                    OnLeftStickUp(Index);
                    previousLeftStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Left.Y < -stickDeadZone && OnLeftStickDown != null)
                {
                    OnLeftStickDown(Index);
                    previousLeftStickTime = gameTime.TotalGameTime;
                }
            }

            // Same logic as the left stick, using its own timestamp so one stick's events never
            // delay the other's.
            if (gameTime.TotalGameTime - previousRightStickTime > TimeSpan.FromMilliseconds(StickInterval))
            {
                if (currentState.ThumbSticks.Right.X > stickDeadZone && OnRightStickRight != null)
                {
                    OnRightStickRight(Index);
                    previousRightStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Right.X < -stickDeadZone && OnRightStickLeft != null)
                {
                    OnRightStickLeft(Index);
                    previousRightStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Right.Y > stickDeadZone && OnRightStickUp != null)
                {
                    OnRightStickUp(Index);
                    previousRightStickTime = gameTime.TotalGameTime;
                }

                if (currentState.ThumbSticks.Right.Y < -stickDeadZone && OnRightStickDown != null)
                {
                    OnRightStickDown(Index);
                    previousRightStickTime = gameTime.TotalGameTime;
                }
            }

            // Press edges need Pressed now and Released in the snapshot, so a button held at
            // construction or across a SilentUpdate is not reported as a new press. Within one
            // call, stick events come first, then all pressed events, then all released events.
            if (currentState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released)
                if (OnButtonAPressed != null)
                    OnButtonAPressed(Index);

            if (currentState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released)
                if (OnButtonBPressed != null)
                    OnButtonBPressed(Index);

            if (currentState.Buttons.X == ButtonState.Pressed && previousState.Buttons.X == ButtonState.Released)
                if (OnButtonXPressed != null)
                    OnButtonXPressed(Index);

            if (currentState.Buttons.Y == ButtonState.Pressed && previousState.Buttons.Y == ButtonState.Released)
                if (OnButtonYPressed != null)
                    OnButtonYPressed(Index);

            if (currentState.Buttons.Start == ButtonState.Pressed && previousState.Buttons.Start == ButtonState.Released)
                if (OnButtonStartPressed != null)
                    OnButtonStartPressed(Index);

            if (currentState.Buttons.Back == ButtonState.Pressed && previousState.Buttons.Back == ButtonState.Released)
                if (OnButtonBackPressed != null)
                    OnButtonBackPressed(Index);

            // BigButton is read even when HasBigButton is false.
            if (currentState.Buttons.BigButton == ButtonState.Pressed && previousState.Buttons.BigButton == ButtonState.Released)
                if (OnButtonBigButtonPressed != null)
                    OnButtonBigButtonPressed(Index);

            if (currentState.DPad.Left == ButtonState.Pressed && previousState.DPad.Left == ButtonState.Released)
                if (OnButtonLeftPressed != null)
                    OnButtonLeftPressed(Index);

            if (currentState.DPad.Right == ButtonState.Pressed && previousState.DPad.Right == ButtonState.Released)
                if (OnButtonRightPressed != null)
                    OnButtonRightPressed(Index);

            if (currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Released)
                if (OnButtonUpPressed != null)
                    OnButtonUpPressed(Index);

            if (currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Released)
                if (OnButtonDownPressed != null)
                    OnButtonDownPressed(Index);

            // Release edges mirror the press checks, so each press is paired with at most one
            // release.
            if (currentState.Buttons.A == ButtonState.Released && previousState.Buttons.A == ButtonState.Pressed)
                if (OnButtonAReleased != null)
                    OnButtonAReleased(Index);

            if (currentState.Buttons.B == ButtonState.Released && previousState.Buttons.B == ButtonState.Pressed)
                if (OnButtonBReleased != null)
                    OnButtonBReleased(Index);

            if (currentState.Buttons.X == ButtonState.Released && previousState.Buttons.X == ButtonState.Pressed)
                if (OnButtonXReleased != null)
                    OnButtonXReleased(Index);

            if (currentState.Buttons.Y == ButtonState.Released && previousState.Buttons.Y == ButtonState.Pressed)
                if (OnButtonYReleased != null)
                    OnButtonYReleased(Index);

            if (currentState.Buttons.Start == ButtonState.Released && previousState.Buttons.Start == ButtonState.Pressed)
                if (OnButtonStartReleased != null)
                    OnButtonStartReleased(Index);

            if (currentState.Buttons.Back == ButtonState.Released && previousState.Buttons.Back == ButtonState.Pressed)
                if (OnButtonBackReleased != null)
                    OnButtonBackReleased(Index);

            // These nested ifs are equivalent to the combined condition used for the other
            // buttons.
            if (currentState.Buttons.BigButton == ButtonState.Released)
                if (previousState.Buttons.BigButton == ButtonState.Pressed)
                    if (OnButtonBigButtonReleased != null)
                        OnButtonBigButtonReleased(Index);

            if (currentState.DPad.Left == ButtonState.Released && previousState.DPad.Left == ButtonState.Pressed)
                if (OnButtonLeftReleased != null)
                    OnButtonLeftReleased(Index);

            if (currentState.DPad.Right == ButtonState.Released && previousState.DPad.Right == ButtonState.Pressed)
                if (OnButtonRightReleased != null)
                    OnButtonRightReleased(Index);

            if (currentState.DPad.Up == ButtonState.Released && previousState.DPad.Up == ButtonState.Pressed)
                if (OnButtonUpReleased != null)
                    OnButtonUpReleased(Index);

            // Nested like BigButton above; equivalent to a single combined condition.
            if (currentState.DPad.Down == ButtonState.Released)
                    if (previousState.DPad.Down == ButtonState.Pressed)
                        if (OnButtonDownReleased != null)
                            OnButtonDownReleased(Index);

            // This must stay last: every comparison above has to see the earlier snapshot, and
            // storing it only here makes each transition fire once.
            previousState = currentState;
        }

        private void Initialise()
        {
            // Both limits are inclusive, so 0 and 1 are accepted; anything else throws a plain
            // Exception before any state is read.
            if (StickSensitivity > 1)
                throw new Exception("Stick sensitivity of " + StickSensitivity.ToString() + " is beyond the max of '1'");
            if (StickSensitivity < 0)
                throw new Exception("Stick sensitivity of " + StickSensitivity.ToString() + " is below the min of '0'");

            // Gives the first Update a real baseline instead of the default state, which would
            // make held buttons look newly pressed.
            previousState = GamePad.GetState(Index);
        }
    }
}
