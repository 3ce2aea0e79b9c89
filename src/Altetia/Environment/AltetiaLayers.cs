// Layer numbers of the project's layer table
public enum AltetiaLayers {PLAYER_HIGH = 9, MOVABLE_ITEMS = 11, PLAYER_ODD = 16, REACTABLE_OBJECTS = 20}
