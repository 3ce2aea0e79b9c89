/*
 * Declares the game's InControl action set. The constructor registers named button actions for UI
 * navigation, pausing, movement, looking, jumping, crouching, meowing and swatting, then pairs the
 * directional buttons into one-axis actions. No bindings to keys or devices are made here; only
 * the actions and their names are created.
 */
using System;
using InControl;

[Serializable]
public class ControlSet : PlayerActionSet
{

		public PlayerAction UISelect;
        public PlayerAction UICancel;
        public PlayerAction UIStart;
        public PlayerAction Pawse;
		public PlayerAction UIUp;
		public PlayerAction UIDown;
		public PlayerAction UILeft;
		public PlayerAction UIRight;
		public PlayerOneAxisAction UIHoriz;
		public PlayerOneAxisAction UIVert;
		public PlayerAction LookLeft;
		public PlayerAction LookRight;
		public PlayerAction LookUp;
		public PlayerAction LookDown;
		public PlayerOneAxisAction LookHoriz;
		public PlayerOneAxisAction LookVert;
		public PlayerAction MoveLeft;
		public PlayerAction MoveRight;
		public PlayerAction MoveForward;
		public PlayerAction MoveBackward;
		public PlayerOneAxisAction MoveHoriz;
		public PlayerOneAxisAction MoveVert;
		public PlayerAction Jump;
		public PlayerAction Crouch;
		public PlayerAction Meow;
		public PlayerAction SwatLeft;
		public PlayerAction SwatRight;
		public PlayerAction SwatForward;
		public PlayerAction SwatForwardL;
		public PlayerAction SwatForwardR;

        public ControlSet()
        {
            UICancel = CreatePlayerAction("UI Cancel");
            UIStart = CreatePlayerAction("UI Start");
			Pawse = CreatePlayerAction("Pawse");
			UIUp = CreatePlayerAction("UI Up");
			UIDown = CreatePlayerAction("UI Down");
			UILeft = CreatePlayerAction("UI Left");
			UIRight = CreatePlayerAction("UI Right");
			// Each axis takes its negative action first and its positive action second, so it must
			// be created after both. UIVert reads -1 with UI Up held fully and +1 with UI Down
			// held fully.
			UIHoriz = CreateOneAxisPlayerAction(UILeft, UIRight);
			UIVert = CreateOneAxisPlayerAction(UIUp, UIDown);
			
			MoveLeft = CreatePlayerAction("Move Left");
			MoveRight = CreatePlayerAction("Move Right");
			MoveForward = CreatePlayerAction("Move Forward");
			MoveBackward = CreatePlayerAction("Move Backward");
			MoveHoriz = CreateOneAxisPlayerAction(MoveLeft, MoveRight);
			// MoveVert likewise runs negative toward Move Forward and positive toward Move
			// Backward, so full forward input yields -1.
			MoveVert = CreateOneAxisPlayerAction(MoveForward, MoveBackward);
			
			LookLeft = CreatePlayerAction("Look Left");
			LookRight = CreatePlayerAction("Look Right");
			LookUp = CreatePlayerAction("Look Up");
			LookDown = CreatePlayerAction("Look Down");
			LookHoriz = CreateOneAxisPlayerAction(LookLeft, LookRight);
			// LookVert is negative for Look Up and positive for Look Down.
			LookVert = CreateOneAxisPlayerAction(LookUp, LookDown);
			
			Jump = CreatePlayerAction("Jump");
			Crouch = CreatePlayerAction("Crouch");
			Meow = CreatePlayerAction("Meow");
			// The swat actions stay separate buttons, with no axis built from them.
			SwatLeft = CreatePlayerAction("Swat Left");
			SwatRight = CreatePlayerAction("Swat Right");
			SwatForward = CreatePlayerAction("Swat Forward");
			SwatForwardL = CreatePlayerAction("Swat Forward (Left)");
			SwatForwardR = CreatePlayerAction("Swat Forward (Right)");
		}
	
}
