/*
 * Defines serializable enums for custom event kinds, purchase currency, resource activity,
 * purchasable item types, global and gameplay events, and level status; each numbers its members
 * from zero.
 */
using UnityEngine;
using pelrarix;

[System.Serializable]
public enum CustomEvents{
	ItemBought,
	LevelRestart,
	Global,
	Gameplay,
}

[System.Serializable]
public enum PurchaseCurrency{
	Coins
}

[System.Serializable]
public enum ResourceActivity{
	Gain,
	Buy
}

[System.Serializable]
public enum PurchaseItemType{
	Boost,
	Magic
}

[System.Serializable]
public enum GlobalEvents{
	ShopVisited,
	GarageVisited,
	FirstLaunch
}

[System.Serializable]
public enum GameplayEvents{
	Death,
	LevelCleared
}

[System.Serializable]
public enum LevelStatus{
    Start,
    Fail,
    Complete,
}
