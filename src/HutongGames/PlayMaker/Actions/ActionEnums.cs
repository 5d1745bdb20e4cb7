/*
 * Small option enums for PlayMaker actions: audio targets, distance comparison, good or bad, mute
 * categories, on or off, and UAnalParameters keys.
 */
namespace HutongGames.PlayMaker.Actions {
	public enum AudioGO {
		Golova = 0,
		Pers = 1,
		PersControl = 2,
		Head = 3,
		HeadControl = 4,
	}

	public enum Distance {
		Greater = 0,
		Less = 1,
	}

	public enum GoodOrBad {
		good = 0,
		bad = 1,
	}

	public enum MuteTypes {
		FoodName = 0,
		PersName = 1,
		PersHeadName = 2,
		ColorName = 3,
		SizeName = 4,
		PurityName = 5,
	}

	public enum Status {
		ON = 0,
		OFF = 1,
	}

	public enum UAnalParameters {
		gameName = 0,
		action = 1,
	}
}
