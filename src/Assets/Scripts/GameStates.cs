// Game states that RoomManager switches between
public enum GameStates {MAIN, INTERMISSION, PAUSED, PREEND, END}
