/*
 * Holds the fixed face layout for dogs 1 to 22 and maps dog, kiss and theme IDs to sprites held by
 * AssetManager. Layout lookups need a DogDB instance, because DATABASE is an instance field filled
 * in the constructor. The three sprite lookups are static. The sprite lookups and the layout
 * lookup react differently to an unknown ID: sprites fall back to the first image, while
 * GetDogData throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class DogDB {
	/// <summary>
	/// Keys run from 1 to 22, matching TOTAL_DOGS. Each value gives the left eye's offset, which
	/// BuyDogButton mirrors for the right eye, and the mouth offset.
	/// </summary>
	private Dictionary<int, DogData> DATABASE = new Dictionary<int, DogData>();
	
	public const int TOTAL_DOGS = 22;
	
	public DogDB () {
		// Several dogs share one layout, such as 1, 2, 8, 12 and 18; each entry is still needed
		// because lookups go by exact ID.
		DATABASE.Add(1, new DogData(new Vector2(-22, -11), new Vector2(0, -52)));
		DATABASE.Add(2, new DogData(new Vector2(-22, -11), new Vector2(0, -52)));
		DATABASE.Add(3, new DogData(new Vector2(-33, 9), new Vector2(0, -56)));
		DATABASE.Add(4, new DogData(new Vector2(-30, 12), new Vector2(0, -42)));
		DATABASE.Add(5, new DogData(new Vector2(-25, 14), new Vector2(0, -52)));
		DATABASE.Add(6, new DogData(new Vector2(-26, 6), new Vector2(0, -52)));
		DATABASE.Add(7, new DogData(new Vector2(-25, 0), new Vector2(0, -42)));
		DATABASE.Add(8, new DogData(new Vector2(-22, -11), new Vector2(0, -52)));
		DATABASE.Add(9, new DogData(new Vector2(-22, 12), new Vector2(0, -30)));
		DATABASE.Add(10, new DogData(new Vector2(-22, -6), new Vector2(0, -42)));
		DATABASE.Add(11, new DogData(new Vector2(-33, 9), new Vector2(0, -56)));
		DATABASE.Add(12, new DogData(new Vector2(-22, -11), new Vector2(0, -52)));
		DATABASE.Add(13, new DogData(new Vector2(-25, 0), new Vector2(0, -45)));
		DATABASE.Add(14, new DogData(new Vector2(-22, -6), new Vector2(0, -42)));
		DATABASE.Add(15, new DogData(new Vector2(-22, 14), new Vector2(0, -30)));
		DATABASE.Add(16, new DogData(new Vector2(-25, 0), new Vector2(0, -42)));
		DATABASE.Add(17, new DogData(new Vector2(-25, 0), new Vector2(0, -45)));
		DATABASE.Add(18, new DogData(new Vector2(-22, -11), new Vector2(0, -52)));
		DATABASE.Add(19, new DogData(new Vector2(-26, 6), new Vector2(0, -52)));
		DATABASE.Add(20, new DogData(new Vector2(-25, 14), new Vector2(0, -52)));
		DATABASE.Add(21, new DogData(new Vector2(-22, 6), new Vector2(0, -52)));
		DATABASE.Add(22, new DogData(new Vector2(-22, 12), new Vector2(0, -30)));
	}
	
	public static Sprite GetDogFace(int dogID) {
		AssetManager assetManager = AssetManager.GetInstance();
		switch(dogID) {
			case 1: return assetManager.dog1;
			case 2: return assetManager.dog2;
			case 3: return assetManager.dog3;
			case 4: return assetManager.dog4;
			case 5: return assetManager.dog5;
			case 6: return assetManager.dog6;
			case 7: return assetManager.dog7;
			case 8: return assetManager.dog8;
			case 9: return assetManager.dog9;
			case 10: return assetManager.dog10;
			case 11: return assetManager.dog11;
			case 12: return assetManager.dog12;
			case 13: return assetManager.dog13;
			case 14: return assetManager.dog14;
			case 15: return assetManager.dog15;
			case 16: return assetManager.dog16;
			case 17: return assetManager.dog17;
			case 18: return assetManager.dog18;
			case 19: return assetManager.dog19;
			case 20: return assetManager.dog20;
			case 21: return assetManager.dog21;
			case 22: return assetManager.dog22;
			// Any ID outside 1 to 22, including 0 or a negative value, shows the first dog's face.
			default: return assetManager.dog1;
		}
	}
	
	public DogData GetDogData(int dogID) {
		// The Dictionary indexer throws KeyNotFoundException for an ID not in 1 to 22, unlike the
		// sprite lookups.
		return DATABASE[dogID];
	}
	
	public static Sprite GetKissFace(int kissID) {
		AssetManager assetManager = AssetManager.GetInstance();
		switch(kissID) {
			case 1: return assetManager.kiss1;
			case 2: return assetManager.kiss2;
			case 3: return assetManager.kiss3;
			case 4: return assetManager.kiss4;
			case 5: return assetManager.kiss5;
			case 6: return assetManager.kiss6;
			case 7: return assetManager.kiss7;
			case 8: return assetManager.kiss8;
			case 9: return assetManager.kiss9;
			case 10: return assetManager.kiss10;
			case 11: return assetManager.kiss11;
			case 12: return assetManager.kiss12;
			// IDs outside 1 to 12 fall back to the first kiss sprite.
			default: return assetManager.kiss1;
		}
	}
	
	public static Sprite GetThemeFace(int themeID) {
		AssetManager assetManager = AssetManager.GetInstance();
		switch(themeID) {
			case 1: return assetManager.theme1;
			case 2: return assetManager.theme2;
			case 3: return assetManager.theme3;
			case 4: return assetManager.theme4;
			case 5: return assetManager.theme5;
			case 6: return assetManager.theme6;
			// IDs outside 1 to 6 fall back to the first theme sprite.
			default: return assetManager.theme1;
		}
	}
}
