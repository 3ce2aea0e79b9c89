/*
 * Names sixteen object categories twice, as an enum and as a string array in the same order, so
 * objTypeList[(int)t] is the name of t.
 */
using UnityEngine;

public static class ObjectManager
{
	[System.Serializable]
	public enum objTypes {Food, Kitchen, Appliance, Furniture, Electronics, Bedding, Games, Toy, Office, Toiletry, Trash, Clothing, Sports, Artifact, Science, Plants};
	[System.NonSerialized]
	public static string[] objTypeList = new string[]{"Food", "Kitchen", "Appliance", "Furniture", "Electronics", "Bedding", "Games", "Toy", "Office", "Toiletry", "Trash", "Clothing", "Sports", "Artifact", "Science", "Plants"};
}
