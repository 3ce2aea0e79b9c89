// The collectible kinds that RoomManager.SpawnCollectible takes
public enum BonusCollType {UPGRADE = 0, POWERUP = 1}
