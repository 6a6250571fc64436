/*
 * Base for menu screens that routes gamepad input from four controllers to overridable per-button
 * handlers and raises OnNewGameState to move to another screen. Initialise builds one
 * ControllerHandler per player and wires its events to the virtual handlers. Update polls each
 * handler every frame, and ChangeScreen announces the new state, after which ExitMenu unhooks
 * every handler and drops the controllers. Initialise must run before ChangeScreen or ExitMenu,
 * because ExitMenu indexes the dictionary directly. Back and B from the main controller return to
 * the main menu, and Start from it acts like A.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuizQuest.Core;
using QuizQuest.Content;
using System;
using System.Collections.Generic;

namespace QuizQuest.Menu
{
    public abstract class MenuBase : ScreenBase, IMenu
    {
        protected Dictionary<PlayerIndex, ControllerHandler> controllers;
        /// <summary>
        /// Only presses from this player trigger the base Back and Start behaviour; other players'
        /// presses reach the handlers but are ignored there.
        /// </summary>
        protected PlayerIndex mainController;

        // Events
        public event Action<GameState> OnNewGameState;

        // Methods
        public virtual void Initialise(PlayerIndex primaryPlayer) {
            mainController = primaryPlayer;

            // Create the controllers
            controllers = new Dictionary<PlayerIndex, ControllerHandler>();
            // Increments the enum directly, which covers One through Four because their values are
            // consecutive.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++) {
                controllers.Add(i, CreateControllerHandler(i));
            }
        }
        public virtual void Update(GameTime gameTime) {
            // Controllers is null before Initialise and after ExitMenu, so Update does nothing at
            // those times.
            if (controllers != null) {
                foreach (KeyValuePair<PlayerIndex, ControllerHandler> ctrl in controllers) {
                    ctrl.Value.Update(gameTime);
                }
            }
        }
        public virtual void Draw(SpriteBatch spriteBatch) {
            DrawTitle(spriteBatch, "BASE MENU", Color.Red);
            DrawBase(spriteBatch, "The menu doesn't have a draw. Press A maybe?", Color.Pink);
        }

        // === CONTROLS ===

        // Ctreate the controller handler
        protected virtual ControllerHandler CreateControllerHandler(PlayerIndex index) {

            // Create it
            ControllerHandler controller = new ControllerHandler(index);

            // Attach to button events
            controller.OnButtonBackReleased += OnBackReleased;
            controller.OnButtonStartReleased += OnStartReleased;
            controller.OnButtonAReleased += OnAReleased;
            controller.OnButtonBReleased += OnBReleased;
            controller.OnButtonXReleased += OnXReleased;
            controller.OnButtonYReleased += OnYReleased;
            controller.OnButtonBigButtonReleased += OnBigButtonReleased;
            controller.OnButtonLeftPressed += OnDPadLeft;
            controller.OnButtonRightPressed += OnDPadRight;
            controller.OnButtonUpPressed += OnDPadUp;
            controller.OnButtonDownPressed += OnDPadDown;
            controller.OnLeftStickUp += OnLeftStickUp;
            controller.OnLeftStickDown += OnLeftStickDown;
            controller.OnLeftStickRight += OnLeftStickRight;
            controller.OnLeftStickLeft += OnLeftStickLeft;

            // Virtual so a subclass can attach further events; the base ExitMenu unhooks only the
            // events wired here.
            return controller;
        }

        // Change screen helper function
        protected void ChangeScreen(GameState newState) {
            // With no subscriber nothing happens, not even ExitMenu, so the menu keeps its
            // controllers and stays live.
            if (OnNewGameState != null) {
                OnNewGameState(newState);
                // Runs after the event, so the new screen is announced before this menu unhooks
                // its handlers and discards its controllers.
                ExitMenu();
            }
        }

        // Call invoked events

        // Back
        protected virtual void OnBackReleased(PlayerIndex index) {
            // Only the main controller can leave; other players pressing Back or B are ignored.
            if (index == mainController) {
                SfxManager.PlaySound(Sfx.Back);
                ChangeScreen(GameState.MainMenu);
            }
            return;
        }

        // Start
        protected virtual void OnStartReleased(PlayerIndex index) {
            if (index == mainController) {
                // Start is treated as A, so overriding OnAReleased also changes what Start does
                // for the main controller.
                OnAReleased(index);
            }
            return;
        }

        // Big Button
        protected virtual void OnBigButtonReleased(PlayerIndex index) {
            return;
        }

        // A
        protected virtual void OnAReleased(PlayerIndex index) {
            return;
        }

        // B
        protected virtual void OnBReleased(PlayerIndex index) {
            // B defaults to Back, so unless this is overridden, B from the main controller also
            // plays the back sound and goes to the main menu.
            OnBackReleased(index);
            return;
        }

        // X
        protected virtual void OnXReleased(PlayerIndex index) {
            return;
        }

        // Y
        protected virtual void OnYReleased(PlayerIndex index) {
            return;
        }

        // Up
        protected virtual void OnDPadUp(PlayerIndex index) {
            return;
        }

        // Down
        protected virtual void OnDPadDown(PlayerIndex index) {
            return;
        }

        // Left
        protected virtual void OnDPadLeft(PlayerIndex index) {
            return;
        }

        // Right
        protected virtual void OnDPadRight(PlayerIndex index) {
            return;
        }

        protected virtual void OnLeftStickUp(PlayerIndex index) {
            return;
        }

        protected virtual void OnLeftStickDown(PlayerIndex index) {
            return;
        }

        protected virtual void OnLeftStickLeft(PlayerIndex index) {
            return;
        }

        protected virtual void OnLeftStickRight(PlayerIndex index) {
            return;
        }

        // Cleanup
        protected virtual void ExitMenu()
        {
            // Remove listeners to all controls
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                // Each handler subscribed in CreateControllerHandler is removed here; after this
                // the ControllerHandler objects no longer call into this menu.
                controllers[p].OnButtonBackReleased -= OnBackReleased;
                controllers[p].OnButtonStartReleased -= OnStartReleased;
                controllers[p].OnButtonAReleased -= OnAReleased;
                controllers[p].OnButtonBReleased -= OnBReleased;
                controllers[p].OnButtonXReleased -= OnXReleased;
                controllers[p].OnButtonYReleased -= OnYReleased;
                controllers[p].OnButtonBigButtonReleased -= OnBigButtonReleased;
                controllers[p].OnButtonLeftPressed -= OnDPadLeft;
                controllers[p].OnButtonRightPressed -= OnDPadRight;
                controllers[p].OnButtonUpPressed -= OnDPadUp;
                controllers[p].OnButtonDownPressed -= OnDPadDown;
                controllers[p].OnLeftStickUp -= OnLeftStickUp;
                controllers[p].OnLeftStickDown -= OnLeftStickDown;
                controllers[p].OnLeftStickRight -= OnLeftStickRight;
                controllers[p].OnLeftStickLeft -= OnLeftStickLeft;
            }

            // Remove the controllers
            controllers = null;
        }
    }
}
