// 0 upgrade and 5 power-up change the stats; 0-4 show an icon in the upgrade grid
public enum CollTypes {STATMOD = 0, BONUS = 1, AABILITY = 2, PABILITY = 3, COSMETIC = 4, POWERUP = 5, KEY = 6}
