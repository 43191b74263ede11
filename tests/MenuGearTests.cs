/*
 * Builds birds, gear prefabs and buttons in code the way scenes and prefabs hold them, then checks
 * that gear is spawned and swapped, that appearance data survives JSON, that materials are swapped
 * and restored, and that booster parameters follow owned and disabled boosters. MenuParts is
 * shared through `using static`, and MenuIslandTests also uses it. Prefabs are registered in
 * Engine.Resources under their full path, so code that loads by that path gets the object built
 * here. Birds are built inactive, so their components can be wired before Awake runs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MenuParts;

// The scene parts that the menu tests build, as the scenes and prefabs hold them.
static class MenuParts
{
	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the new object at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Returns the component, not the object; callers reach the new child through its gameObject.
	/// </summary>
	internal static T Add<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

	internal static GameObject Prefab(string path)
	{
		// The object takes the last path segment as its name, so
		// "Gear_n_Fenders/Hats/hat_viking_prefab" becomes "hat_viking_prefab"; a path with no
		// slash gives -1 + 1 = 0 and keeps the whole path.
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// Storing the object under its full path lets loads by that path return it.
		Engine.Resources[path] = go;
		return go;
	}

	// A data file of Resources (a TextAsset), as the game ships them.
	internal static TextAsset Data(byte[] bytes)
	{
		// The byte-array constructor of TextAsset is not public, so reflection looks up the
		// non-public instance constructor; if none is found, ctor is null and the Invoke below
		// throws.
		ConstructorInfo ctor = typeof(TextAsset).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(byte[]) }, null);
		return (TextAsset)ctor.Invoke(new object[] { bytes });
	}

	internal static UIWobbleButton Wobble(GameObject go)
	{
		UIWobbleButton b = go.AddComponent<UIWobbleButton>();
		// The button's animation field is filled with a fresh WobbleAnimation, as a button in a
		// scene has one set.
		b.animation = ScriptableObject.CreateInstance<WobbleAnimation>();
		return b;
	}

	// A tap on a wobble button: press, release and click, then the button's tweens.
	internal static void Tap(Component button)
	{
		// Press down, then up, then click, in that order, so the button sees a whole tap before
		// its tweens get 60 steps to run.
		button.gameObject.SendMessage("OnPress", true);
		button.gameObject.SendMessage("OnPress", false);
		button.gameObject.SendMessage("OnClick");
		Engine.Step(60);
	}

	internal static Material Painted(GameObject go, string material)
	{
		Material m = new Material();
		// The name is what tests later compare, to tell which prefab's material a renderer holds.
		m.name = material;
		go.AddComponent<MeshRenderer>().sharedMaterial = m;
		return m;
	}

	// The bird prefab as a scene holds it: the appearance controller with its gear holders under
	// BodyParts/outerHolder/birdHolder, and the body mesh spawned in Awake.
	internal static BirdAppearanceController Bird(string name)
	{
		GameObject bird = new GameObject(name);
		// While the bird is inactive, its Awake waits until birdBodyMeshPrefab and birdBodyParent
		// are set below.
		bird.SetActive(false);
		GameObject birdHolder = Child(Child(Child(bird, "BodyParts"), "outerHolder"), "birdHolder");
		Child(birdHolder, "hatholder");
		Child(birdHolder, "wheelholder");
		// The body prefab is built only once per Resources table, so a second bird in the same
		// test reuses it.
		if (!Engine.Resources.ContainsKey("test/bird_body")) {
			GameObject body = Prefab("test/bird_body");
			Painted(Child(body, "bird_body__GF"), "body");
			// The neck node gets the body material too, which is why the freeze test expects
			// materialBody on it.
			Painted(Child(body, "bird_neck_root__RH"), "body");
			Painted(Child(body, "bird_belt__GF"), "belt");
			Painted(Child(body, "bird_head_root__RH"), "eyes");
		}
		BirdAppearanceController bac = bird.AddComponent<BirdAppearanceController>();
		bac.birdBodyMeshPrefab = (GameObject)Engine.Resources["test/bird_body"];
		bac.birdBodyParent = birdHolder.transform;
		return bac;
	}
}

public class MenuGearTests : GameTest
{
	static void GearPrefab(string path, string material)
	{
		// Each gear prefab gets one child "mesh" whose renderer holds a material named after the
		// gear, so a test can tell which prefab was spawned.
		Painted(Child(Prefab(path), "mesh"), material);
	}

	[Fact]
	public void ChangePartSpawnsTheGearPrefabInItsHolderAndReplacesTheOldOne()
	{
		GearPrefab("Gear_n_Fenders/Hats/hat_viking_prefab", "viking");
		BirdAppearanceController bac = Bird("Bird");
		bac.gameObject.SetActive(true);
		Transform hatHolder = bac.transform.Find("BodyParts/outerHolder/birdHolder/hatholder");
		// The body mesh is spawned into birdHolder, beside the gear holders.
		Assert.Equal(bac.birdBody.transform.parent, hatHolder.parent);

		bac.ChangePart(BirdGearPart.Hat, "hat_basic");
		// The first hat is kept so the test can check that the swap destroyed it.
		GameObject basic = bac.GetGearOptions(BirdGearPart.Hat).currentObject;
		bac.ChangePart(BirdGearPart.Hat, "hat_viking");
		// Destroy takes effect only after the frame, so a step is needed before the check below.
		// Unity's == reports a destroyed object as null even though the C# reference is still set.
		Engine.Step();

		Assert.True(basic == null);
		// One child means the viking hat replaced the basic hat rather than joining it.
		Assert.Equal(1, hatHolder.childCount);
		GameObject hat = hatHolder.GetChild(0).gameObject;
		Assert.Equal("hat_viking_prefab", hat.name);
		Assert.Equal("viking", hat.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
		Assert.Equal("hat_viking", bac.GetGearOptions(BirdGearPart.Hat).currentGearName);
	}

	[Fact]
	public void AppearanceDataGoesThroughJsonAndDressesAnotherBirdTheSame()
	{
		// The constructor takes the hat, then the fenders; ComboID joins them with a hyphen, as
		// the assert below shows.
		BirdAppearanceData data = new BirdAppearanceData("hat_viking", "fender_cosmic");
		BirdAppearanceData read = new BirdAppearanceData();
		// Round trip through the single-string JSON form into an empty instance.
		read.FromJSON(new TJSON(data.ToJSON().GetJSONinSingleString()));
		Assert.Equal("hat_viking-fender_cosmic", read.ComboID);

		BirdAppearanceController first = Bird("First");
		first.gameObject.SetActive(true);
		first.FromAppearanceData(read);
		BirdAppearanceData worn = first.ToAppearanceData();
		Assert.Equal("hat_viking", worn.hat);

		BirdAppearanceController second = Bird("Second");
		second.gameObject.SetActive(true);
		second.FromAppearanceData(worn);
		// A second bird dressed from the first bird's data must end up with the same combination.
		Assert.Equal(worn.ComboID, second.ToAppearanceData().ComboID);

		// Empty names dress the bird in the top hat and the first fenders.
		second.FromAppearanceData(new BirdAppearanceData("", ""));
		Assert.Equal("gear_top_hat_prefab-fender_f1_prefab", second.ToAppearanceData().ComboID);
	}

	[Fact]
	public void MaterialControllerSwapsTheBirdsMaterialsAndRestoresTheBundledOnes()
	{
		GearPrefab("Gear_n_Fenders/Hats/hat_viking_prefab", "viking");
		BirdAppearanceController bac = Bird("Bird");
		BirdMaterialController materials = bac.gameObject.AddComponent<BirdMaterialController>();
		BirdMaterialCollectionSerializable freeze = new BirdMaterialCollectionSerializable();
		freeze.materialType = BirdMaterialController.MaterialType.Freeze;
		freeze.materialBody = new Material();
		// One shared Material fills the four gear slots. Body and hat still get separate
		// instances, so Assert.Same can tell which slot was applied where.
		freeze.materialHat = freeze.materialBelt = freeze.materialEyes = freeze.materialWheels = new Material();
		materials.materialCollectionArray = new BirdMaterialCollectionSerializable[] { freeze };
		// The array is set before activation, so it is in place when the components wake.
		bac.gameObject.SetActive(true);
		bac.ChangePart(BirdGearPart.Hat, "hat_viking");

		// Freeze reaches both the body mesh nodes and the currently worn hat.
		materials.ChangeBirdMaterial(BirdMaterialController.MaterialType.Freeze);
		Renderer body = bac.birdBody.transform.Find("bird_body__GF").GetComponent<Renderer>();
		Renderer wing = bac.birdBody.transform.Find("bird_neck_root__RH").GetComponent<Renderer>();
		Renderer hat = bac.GetGearOptions(BirdGearPart.Hat).currentObject.GetComponentInChildren<Renderer>();
		Assert.Same(freeze.materialBody, body.sharedMaterial);
		Assert.Same(freeze.materialBody, wing.sharedMaterial);
		Assert.Same(freeze.materialHat, hat.sharedMaterial);

		// Bundled restores the materials the prefabs came with, so the renderers again show the
		// names Painted gave them.
		materials.SetDefaultMaterialType(BirdMaterialController.MaterialType.Bundled);
		materials.ChangeBirdDefaultMaterial();
		Assert.Equal("body", body.sharedMaterial.name);
		Assert.Equal("viking", hat.sharedMaterial.name);

		// Liquid has no entry in materialCollectionArray; Assert.Throws needs exactly
		// System.Exception, not a subclass, with the type's name in the message.
		System.Exception e = Assert.Throws<System.Exception>(() => materials.ChangeBirdMaterial(BirdMaterialController.MaterialType.Liquid));
		Assert.Contains("Liquid", e.Message);
	}

	[Fact]
	public void BoosterParametersFollowTheOwnedBoostersUntilTheyAreTemporarilyDisabled()
	{
		// Helium and speed are owned but nothing for springs, so the jump multiplier stays at 1
		// although it is set to 3.
		PlayerData.OwnUser.setProduct("booster_helium", 1);
		PlayerData.OwnUser.setProduct("booster_speed", 1);
		GameObject bird = new GameObject("PlayerBird");
		BirdBoosterParameters boosters = bird.AddComponent<BirdBoosterParameters>();
		boosters.extraBalloonUpForceMultiplier = 1.5f;
		boosters.speedGroundTopSpeedMultiplier = 1.2f;
		boosters.springsUpJumpForceMultiplier = 3f;

		// The actual multipliers are read only after the selected-boosters event fires.
		PlayerData.Instance.FireSelectedBoostersChangedEvent();
		Assert.Equal(1.5f, boosters.actualUpForceMultiplier);
		Assert.Equal(1.2f, boosters.actualGroundTopSpeedMultiplier);
		Assert.Equal(1f, boosters.actualUpJumpForceMultiplier);

		// The call leaves an object named "TemporarilyDisableBoosters" in the scene, and one step
		// lets it act on the bird.
		TemporarilyDisableAllBoosters.TemporarilyDisableBoosters();
		Engine.Step();
		Assert.False(boosters.useExtraBalloon);
		Assert.False(boosters.useSpeed);
		Assert.Equal(1f, boosters.actualUpForceMultiplier);

		// Destroying that object and firing the event again turns both boosters back on.
		Object.Destroy(GameObject.Find("TemporarilyDisableBoosters"));
		Engine.Step();
		PlayerData.Instance.FireSelectedBoostersChangedEvent();
		Assert.True(boosters.useExtraBalloon);
		Assert.True(boosters.useSpeed);
	}

	[Fact]
	public void TheGearOfThePlayerBirdSetsTheSideForceFromTheFendersBoostClass()
	{
		GameObject bird = new GameObject("PlayerBird");
		// The bird is inactive, so both components exist before either one's Awake runs.
		bird.SetActive(false);
		PlayerBirdScript player = bird.AddComponent<PlayerBirdScript>();
		BirdBoosterParameters boosters = bird.AddComponent<BirdBoosterParameters>();
		bird.SetActive(true);
		player.groundTopSpeed = 20f;
		// The gear dictionary is read, changed and written back through the setter.
		IDictionary<string, string> gear = PlayerData.OwnUser.gear;
		gear["Wheels"] = "fender_futuristic";
		PlayerData.OwnUser.gear = gear;

		bird.SendMessage("GearChanged");

		int boostClass = ProductManager.Instance.GetBoostClass(ProductManager.Instance.GetProduct("fender_futuristic"));
		Assert.True(boostClass > 0);
		// Side force is boostClass / 100 times groundTopSpeed; for example, a boost class of 25
		// gives 0.25 * 20 = 5, compared to 4 decimals.
		Assert.Equal(boostClass / 100f * 20f, boosters.actualSideForceGear, 4);
	}

	[Fact]
	public void ShopBirdSpinnerRedressesTheBirdSpinsWithADragAndStopsForThreeSecondsOnASlowRelease()
	{
		BirdAppearanceController bac = Bird("ShopBird");
		GameObject bird = bac.gameObject;
		BirdAnimationController anim = bird.AddComponent<BirdAnimationController>();
		// The spinner is told which appearance controller to redress.
		bird.AddComponent<GearShopBirdSpinner>().appearanceController = bac;
		bird.SetActive(true);
		// One step lets the new components start before the gear is changed.
		Engine.Step();
		IDictionary<string, string> gear = PlayerData.OwnUser.gear;
		gear["Hat"] = "hat_viking";
		PlayerData.OwnUser.gear = gear;

		// The identity-changed event makes the spinner redress the bird from OwnUser's gear.
		EnvironmentManager.FirePlayerIdentifyChangedEvent();
		Assert.Equal("hat_viking", bac.GetGearOptions(BirdGearPart.Hat).currentGearName);
		Assert.Equal(PlayerData.OwnUser.CurrentFender, bac.GetGearOptions(BirdGearPart.Wheels).currentGearName);

		bird.SendMessage("OnDragStart");
		Assert.Equal("bird_Fly", anim.currentAnimation);
		bird.SendMessage("OnDrag", new Vector2(100f, 0f));
		Assert.Equal(BirdAnimationController.MorphAnimation.Anger, anim.currentFeeling);
		// A drag must leave no click pending, so the release is not taken as a tap.
		Assert.Equal(UICamera.ClickNotification.None, UICamera.currentTouch.clickNotification);
		Quaternion before = bird.transform.rotation;
		Engine.Step();
		// A 100-pixel horizontal drag turns the bird by 20 to 26 degrees in one step.
		Assert.InRange(Quaternion.Angle(before, bird.transform.rotation), 20f, 26f);

		// A 1-pixel last drag counts as a slow release: the bird holds still for 170 steps, and
		// after 60 more it is turning again. The three-second stop in the test's name falls
		// between those two checks.
		bird.SendMessage("OnDrag", new Vector2(1f, 0f));
		bird.SendMessage("OnDragEnd");
		before = bird.transform.rotation;
		Engine.Step(170);
		Assert.Equal(0f, Quaternion.Angle(before, bird.transform.rotation), 3);
		Engine.Step(60);
		Assert.True(Quaternion.Angle(before, bird.transform.rotation) > 1f);
	}
}
