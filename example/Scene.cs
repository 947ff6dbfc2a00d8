// The game scene and its prefabs, built in code as Unity's scene and prefab files would hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class ExampleGame
{
	/// <summary>
	/// Root of the NGUI tree, set by BuildScene; Visible walks the screen text from this transform
	/// down, so Screen and Label need Start to have run first.
	/// </summary>
	static GameObject uiRoot;

	// The one helper: a child object with a component and a name (x, y, z: local position).
	static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
	{
		// The new object starts with no parent and only its Transform, so the component of type T
		// is the only one this helper adds.
		var go = new GameObject(name);
		// With worldPositionStays false the child keeps local coordinates, so the position written
		// next is measured from the parent; a null parent leaves the object at the top level.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, z);
		// Every GameObject already owns a Transform, and Unity refuses a second one, so asking for
		// Transform returns the existing one instead of adding a component.
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	/// <summary>
	/// A bare named object with nothing but its Transform, used as a container or as a point whose
	/// position other code reads.
	/// </summary>
	static GameObject Go(GameObject parent, string name, float x = 0, float y = 0, float z = 0) => Add<Transform>(parent, name, x, y, z).gameObject;
	/// <summary>
	/// The default text is empty, and Visible skips empty labels, so such a label stays out of the
	/// screen text until the game writes to it.
	/// </summary>
	static UILabel L(GameObject parent, string name, string text = "") { var l = Add<UILabel>(parent, name); l.text = text; return l; }
	static UISprite S(GameObject parent, string name) => Add<UISprite>(parent, name);
	/// <summary>
	/// The foreground is a child sprite named "Fill"; the tower-stat loop later casts this
	/// foregroundWidget back to UISprite for its gauge field.
	/// </summary>
	static UIProgressBar Bar(GameObject parent, string name) { var b = Add<UIProgressBar>(parent, name); b.foregroundWidget = S(b.gameObject, "Fill"); return b; }

	// A world point laid out by its place on the screen (the camera looks down, turned 45 degrees).
	static Vector3 W(float sx, float sy) => new Vector3((sx - sy) * 0.7071f, 0, (sx + sy) * 0.7071f);

	// A button wired as NGUI's inspector does: a collider and one click delegate.
	static UIButton Btn(GameObject parent, string name, MonoBehaviour target, string method)
	{
		var b = Add<UIButton>(parent, name);
		b.gameObject.AddComponent<BoxCollider>();
		// Click in ExampleGame runs exactly these delegates, so the method named here is what a
		// typed "click NAME" calls on the target.
		b.onClick.Add(new EventDelegate { target = target, methodName = method });
		return b;
	}

	static T Btn<T>(GameObject parent, string name, string method) where T : MonoBehaviour
	{
		// The button is made without a target because the target component does not exist yet; it
		// is added to the button's own object on the next line.
		var b = Btn(parent, name, null, method);
		// The assignment both sets the first delegate's target and yields the new component, which
		// is cast back to T, so the button and its handler share one GameObject.
		return (T)(b.onClick[0].target = b.gameObject.AddComponent<T>());
	}

	static void Btns(GameObject parent, MonoBehaviour target, params string[] buttons)
	{
		// An entry is either "Name=Method" or a bare name whose method becomes "On" + name +
		// "Clicked": "CloseButton" calls OnCloseButtonClicked, while
		// "MusicButton=OnBgmButtonClicked" makes a button MusicButton that calls
		// OnBgmButtonClicked.
		foreach (string b in buttons) Btn(parent, b.Split('=')[0], target, b.Contains('=') ? b.Split('=')[1] : "On" + b + "Clicked");
	}

	// A prefab: its root holds the component; built inactive so nothing wakes, then made an asset (under Resources given a path).
	static GameObject Prefab(string name) { var go = new GameObject(name); go.SetActive(false); return go; }
	/// <summary>
	/// The component goes onto the inactive root of a fresh prefab, so its Awake waits until Asset
	/// activates the root.
	/// </summary>
	static T P<T>(string name) where T : Component => AddType<T>(Prefab(name), typeof(T));
	/// <summary>
	/// Calls the generic AddComponent through reflection, for when the component type is only known
	/// as a Type value, as with the bullet classes; the cast to T throws if the added type is not a
	/// T.
	/// </summary>
	static T AddType<T>(GameObject go, Type type) => (T)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
	static T Asset<T>(T c, string path = null) where T : Component
	{
		// Unset serialized fields are filled before the object is stored, so any copy of the asset
		// starts with empty lists and strings rather than nulls.
		Defaults(c.gameObject);
		// Without a path the object becomes a prefab that a field refers to directly; with a path
		// it is found by that Resources path, as the zombie and block prefabs are.
		if (path == null) Object.MakePrefab(c.gameObject); else Resources.Register(path, c.gameObject);
		// The root becomes active only after it has been registered.
		c.gameObject.SetActive(true);
		return c;
	}

	/// <summary>
	/// Writes a field by name, including non-public ones, as the inspector would; a name that does
	/// not exist makes GetField return null and the call throws.
	/// </summary>
	static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

	// Unity never leaves a serialized list, array, string or curve null.
	static void Defaults(GameObject root)
	{
		// Includes components on inactive children, so a prefab or a scene still switched off is
		// filled as well.
		foreach (Component c in root.GetComponentsInChildren(typeof(MonoBehaviour), true))
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					// Only fields Unity would serialize are touched: public ones or those marked
					// SerializeField, not readonly ones, and only while still null, so values
					// already wired are kept and a second call changes nothing.
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(c) != null) continue;
					// Arrays get zero length, List<> types a new empty list, curves an empty
					// AnimationCurve and strings ""; fields of any other type stay null.
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
					else if (ft == typeof(string)) f.SetValue(c, "");
				}
	}

	/// <summary>
	/// Builds the whole scene under one inactive root, wiring each manager's fields to the objects
	/// it reads; nothing wakes until the final SetActive, after which the camera is made
	/// Camera.main.
	/// </summary>
	static void BuildScene()
	{
		var root = new GameObject("Scene");
		// Kept inactive while being built, so no component's Awake or Start sees a field that is
		// not yet wired.
		root.SetActive(false);
		var managers = Go(root, "Managers");
		Add<GameDataManager>(managers, "GameDataManager");
		Add<IAPHelper>(managers, "IAPHelper");
		Add<NotificationCenter>(managers, "NotificationCenter");
		Add<EventTrackingManager>(managers, "EventTrackingManager");
		Add<UserDataTrackingManager>(managers, "UserDataTrackingManager");
		Add<AdsBannerManager>(managers, "AdsBannerManager");
		Add<NativeShareManager>(managers, "NativeShareManager");
		Add<SocialPlatformManager>(managers, "SocialPlatformManager");
		Add<AchievementExManager>(managers, "AchievementExManager");
		Add<UserInputController>(managers, "UserInputController");
		Add<MissionManager>(managers, "MissionManager");
		Add<GameArchiveManager>(managers, "GameArchiveManager");
		var bgm = Add<BgmSoundManager>(managers, "BgmSoundManager");
		bgm.bgmResourceNames = new[] { "NormalGame", "BonusAppear" };
		// Each BGM name gets a clip registered at "BGM/" + name, the path under which the BGM
		// manager's names are looked up.
		foreach (string name in bgm.bgmResourceNames) Resources.Register("BGM/" + name, new AudioClip { name = name });
		var sound = Add<GameSceneSound>(managers, "GameSceneSound");
		sound.clipList = new List<SFXClip>();
		// One clip per EGameSceneSound name, so every sound the game asks for by that enum has an
		// entry with a matching name.
		foreach (string name in Enum.GetNames(typeof(EGameSceneSound))) sound.clipList.Add(new SFXClip { name = name, clip = new AudioClip { name = name } });

		// The world: the board on the ground (x, z) around the origin; the camera looks down from above, turned 45 degrees.
		var world = Go(root, "World");
		var rig = Go(world, "CameraRig", 0, 10, 0);
		// Pitched 90 degrees to look straight down and turned -45 degrees about the vertical,
		// matching how W turns screen-laid points onto the ground.
		rig.transform.localRotation = Quaternion.Euler(90, -45, 0);
		rig.transform.localScale = Vector3.one / 640f;
		var cameraMove = Go(rig, "CameraMove");
		var cam = Add<Camera>(cameraMove, "Main Camera");
		cam.orthographicSize = 6;
		var tile = P<Tile>("Tile");
		// Taps reach a tile through this flat collider; the "tile COL ROW" command taps the tile's
		// projected centre.
		tile.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
		tile.plateMeshRender = Add<MeshRenderer>(tile.gameObject, "Plate");
		var tileParent = Go(world, "Tiles");
		var zombies = Go(world, "Zombies");
		// The zombies' roads (the wave data's zombie_way): down one side of the board each, the last point at the cage below it.
		Vector3 cage = W(0, -4.9f);
		// The second value mirrors the road to the left (-1) or the right (1) side of the board.
		foreach (var way in new[] { ("Way1", -1), ("Way2", 1) })
		{
			var w = Go(world, way.Item1);
			w.AddComponent<MoveWay>();
			// Each road ends at the cage; for example W(0, 4) gives ((0-4)·0.7071, 0,
			// (0+4)·0.7071), about (-2.83, 0, 2.83), the start point both roads share with
			// ReadyPos.
			foreach (Vector3 p in new[] { W(0, 4), W(way.Item2 * 3.15f, 1.5f), W(way.Item2 * 3.15f, -1.3f), W(way.Item2 * 0.5f, -3.9f), cage }) Go(w, "Point", p.x, p.y, p.z);
		}
		var cageObject = Go(zombies, "Cage", cage.x, 0, cage.z);
		// The three cage sizes all sit on the same cage point.
		var cages = new List<GameObject> { Go(world, "SmallCage", cage.x, 0, cage.z), Go(world, "MiddleCage", cage.x, 0, cage.z), Go(world, "BigCage", cage.x, 0, cage.z) };
		var warTruck = Add<Animator>(world, "WarTruck", W(1.8f, -4.6f).x, 0, W(1.8f, -4.6f).z);
		var iceCream = Add<RewardAdsObject>(world, "IceCreamTruck", W(-2.3f, 4.6f).x, 0, W(-2.3f, 4.6f).z);
		iceCream.gameObject.AddComponent<Animator>();
		iceCream.gameObject.AddComponent<BoxCollider>();
		// TruckClips switches this collider with the animator's state, so the truck can be tapped
		// only while it shows.
		iceCream.gameObject.AddComponent<TruckClips>();
		(iceCream.mainCamera, iceCream.giftIconObject) = (cam, Go(iceCream.gameObject, "Gift", 0, 1.5f, 0));

		// The UI: NGUI widgets under one root panel, positions in screen pixels from the centre.
		uiRoot = Go(root, "UI Root");
		// The UIRoot script is kept for the damage panel and the camera effects, which both take
		// it.
		var uiRootScript = uiRoot.AddComponent<UIRoot>();
		var uiPanel = uiRoot.AddComponent<UIPanel>();
		var topUI = Go(uiRoot, "TopUI");
		var score = Add<ScoreManager>(managers, "ScoreManager");
		(score.labelCurrentScore, score.labelHighScore) = (L(topUI, "Score"), L(topUI, "BestScore"));
		var speed = Add<GameSpeedManager>(managers, "GameSpeedManager");
		// The click goes straight to the speed manager, which also owns the icon and label on the
		// button.
		var speedButton = Btn(topUI, "SpeedButton", speed, "OnPlaySpeedButtonClicked").gameObject;
		(speed.iconSprite, speed.speedLabel) = (S(speedButton, "SpeedIcon"), L(speedButton, "Speed"));
		// The purchase handler is the RemoveAdButton component on the button itself, and its sku
		// names what it buys.
		var removeAd = Btn<RemoveAdButton>(topUI, "RemoveAdButton", "OnPurchaseButtonClicked");
		removeAd.sku = "remove_ads";
		var ui = Add<UIControlManager>(managers, "UIControlManager");
		(ui.topUI, ui.topUIButtonBundleBg) = (topUI, S(topUI, "TopButtonsBg"));
		(ui.waveUI, ui.gameLifeUI, ui.coinUI) = (Go(uiRoot, "WaveUI"), Go(uiRoot, "LifeUI"), Go(uiRoot, "CoinUI"));
		(ui.skillUI, ui.itemUI, ui.currentMissionUI, ui.tutorialUI) = (Go(uiRoot, "SkillUI"), Go(uiRoot, "ItemUI"), Go(uiRoot, "MissionUI"), Go(uiRoot, "TutorialUI"));
		Add<CoinManager>(managers, "CoinManager").labelCoin = L(ui.coinUI, "Coin");

		var wave = Add<ZombieWaveCanvas>(ui.waveUI, "WaveCanvas");
		var waveGo = wave.gameObject;
		(wave.progressBar, wave.waveTitleLabel, wave.guageBarLabel) = (Bar(waveGo, "WaveBar"), L(waveGo, "Wave"), L(waveGo, "WaveCounter"));
		(wave.timeTitleLabel, wave.waveWaringSprite) = (L(waveGo, "WaveTimeTitle"), S(waveGo, "WaveWarning"));
		(wave.waveProgressTimer, wave.alertOriginPos, wave.alertCenterPos) = (wave.progressBar.gameObject, Go(waveGo, "AlertOrigin"), Go(waveGo, "AlertCentre"));
		// The delegate starts without a target; near the end it is pointed at the GameManager,
		// which exists only then.
		var waveButton = Btn(ui.waveUI, "WaveButton", null, "OnZombieWaveButtonClicked").gameObject.AddComponent<ZombieWaveButton>();
		(waveButton.widget, waveButton.coolTimeSprite) = (S(waveButton.gameObject, "Bg"), S(waveButton.gameObject, "CoolTime"));
		var life = Add<GameLifeUI>(ui.gameLifeUI, "GameLife");
		(life.progressBar, life.guageBarLabel) = (Bar(life.gameObject, "LifeBar"), L(life.gameObject, "Life"));

		var skills = Add<SkillManager>(managers, "SkillManager");
		skills.skillButtonList = new List<SkillButton>();
		foreach (ESkillType type in new[] { ESkillType.Skill_TowerDamage, ESkillType.Skill_TowerCriticalHit, ESkillType.Skill_AttackRange })
		{
			// Substring(6) strips "Skill_", so Skill_TowerDamage gives "TowerDamage" and the
			// button TowerDamageButton with labels TowerDamagePrice and TowerDamageValue.
			string name = type.ToString().Substring(6);
			var b = Btn<SkillButton>(ui.skillUI, name + "Button", "OnUseSkillButtonClicked");
			(b.type, b.priceLabel, b.skillLevelLabel) = (type, L(b.gameObject, name + "Price"), L(b.gameObject, name + "Value"));
			(b.skillIconSprite, b.buttonBgSprite, b.coolTimeSprite) = (S(b.gameObject, "Icon"), S(b.gameObject, "Bg"), S(b.gameObject, "CoolTime"));
			skills.skillButtonList.Add(b);
		}
		var items = Add<ItemManager>(managers, "ItemManager");
		(items.itemUI, items.skillUI, items.itemButtonList) = (ui.itemUI, ui.skillUI, new List<ItemButton>());
		foreach (EItemType type in new[] { EItemType.Item_Undo, EItemType.Item_Constructor, EItemType.Item_Cleaner, EItemType.Item_Vaccine, EItemType.Item_Hammer })
		{
			// Substring(5) strips "Item_", so Item_Undo gives UndoButton with the labels UndoName
			// and UndoCount.
			string name = type.ToString().Substring(5);
			var b = Btn<ItemButton>(ui.itemUI, name + "Button", "OnItemUseButtonClicked");
			// Written through Set, which also reaches a non-public field, unlike the tuple
			// assignments beside it.
			Set(b, "itemType", type);
			(b.boxCollider, b.itemNameLabel, b.itemCountLabel) = (b.GetComponent<BoxCollider>(), L(b.gameObject, name + "Name"), L(b.gameObject, name + "Count"));
			(b.buttonBgSprite, b.countBgSprite, b.itemIconSprite) = (S(b.gameObject, "Bg"), S(b.gameObject, "CountBg"), S(b.gameObject, "Icon"));
			items.itemButtonList.Add(b);
		}
		items.towerSelectUI = Add<ItemTowerSelectUI>(uiRoot, "TowerSelectUI");
		Btns(items.towerSelectUI.gameObject, items.towerSelectUI, "CancelButton");
		// Switched off once built; Visible stops at inactive objects, so its Cancel button is not
		// listed until the game shows it.
		items.towerSelectUI.gameObject.SetActive(false);

		var hint = Add<TutorialUI>(ui.tutorialUI, "TutorialHint");
		hint.gameObject.AddComponent<UIWidget>();
		// The panel sits 800 px left of the centre; Visible adds up local x and drops anything
		// past half the screen width plus 40, so the Hint label stays out of the screen text until
		// the panel moves in.
		var hintPanel = (hint.aniObject = Add<TransformBehaviour>(hint.gameObject, "HintPanel", -800)).gameObject;
		(hint.itemDescLabel, hint.itemIconSprite, hint.itemIconBgSprite) = (L(hintPanel, "Hint"), S(hintPanel, "HintIcon"), S(hintPanel, "HintIconBg"));
		(hint.narratorSprite, hint.alertEffectSprite) = (S(hintPanel, "Narrator"), S(hint.gameObject, "AlertEffect"));

		// The current-missions panel waits off the right edge and slides in.
		var missionUI = Add<MissionUIManager>(managers, "MissionUIManager");
		// Anchor at 360 plus panel at 300 puts the panel at x 660; Visible keeps it only where 660
		// <= width/2 + 40, so on screens narrower than 1240 px it is hidden until it slides in.
		var panel = missionUI.currentMissionUI = Add<CurrentMissionUI>(Go(uiRoot, "MissionAnchor", 360), "CurrentMissionUI", 300);
		var panelGo = panel.gameObject;
		(panel.dimmedObject, panel.newBadgeSprite) = (Go(panelGo, "Dimmed"), S(panelGo, "NewBadge"));
		panel.missionObjectList = new List<CompleteMissionObject>();
		// Mission1 to Mission3 each get their own labels and bar via MissionObject.
		for (int i = 1; i <= 3; i++) panel.missionObjectList.Add(MissionObject(Go(panelGo, "Mission" + i), "Mission" + i));
		panel.towerStatObjectList = new List<TowerStatObject>();
		foreach (ETowerStat stat in Enum.GetValues(typeof(ETowerStat)))
		{
			// Underscores are dropped so each stat's object and label names have none.
			string name = stat.ToString().Replace("_", "");
			var s = Add<TowerStatObject>(panelGo, name);
			(s.towerStat, s.labelTitle, s.labelValue, s.progress) = (stat, L(s.gameObject, name + "Title"), L(s.gameObject, name), Bar(s.gameObject, name + "Bar"));
			// The bar's foreground is the "Fill" sprite Bar created, so this cast holds.
			s.guageSprite = (UISprite)s.progress.foregroundWidget;
			panel.towerStatObjectList.Add(s);
		}
		foreach (var passive in new[] { ("SlowPassive", "unlock_slow"), ("SplashPassive", "unlock_splash") })
		{
			var icon = Add<PassiveSkillIcon>(panelGo, passive.Item1);
			(icon.passiveType, icon.conditionLabel) = (passive.Item2, L(icon.gameObject, passive.Item1 + "Condition"));
			(icon.sprite, icon.backSprite, icon.spriteLock) = (S(icon.gameObject, "Icon"), S(icon.gameObject, "Back"), S(icon.gameObject, "Lock"));
		}
		// The OK button and the back key below call the same OnOkButtonClicked.
		Btns(panelGo, panel, "MissionOkButton=OnOkButtonClicked");
		panel.backKey = panelGo.AddComponent<BackKey>();
		(panel.backKey.target, panel.backKey.methodName, panel.backKey.enabled) = (panel, "OnOkButtonClicked", false);
		var reward = P<MissionRewardUI>("MissionRewardPopup");
		var rewardGo = reward.gameObject;
		(reward.beforeSprite, reward.afterSprite, reward.beforeLockSprite, reward.afterUnlockSprite) = (S(rewardGo, "Before"), S(rewardGo, "After"), S(rewardGo, "BeforeLock"), S(rewardGo, "AfterUnlock"));
		(reward.beforeLabel, reward.afterLabel, reward.descriptionLabel) = (L(rewardGo, "RewardBefore"), L(rewardGo, "RewardAfter"), L(rewardGo, "RewardDescription"));
		Btns(rewardGo, reward, "RewardOkButton=OnOkButtonClocked");
		(missionUI.missionRewardUIParent, missionUI.missionRewardUISample) = (Go(uiRoot, "MissionRewardParent"), Asset(reward).gameObject);

		var tutorial = Add<TutorialManager>(managers, "TutorialManager");
		// ExampleGame.Frames scans this parent's children for a scale above 1.01 to raise the
		// guide alert, and Screen lists its active children as open.
		tutorial.uiParent = Go(uiRoot, "TutorialParent");
		// Each tutorial sample is a prefab whose root carries a UIWidget besides the tutorial
		// script.
		var dialog = TutorialSample<TutorialDialogUI>("TutorialDialog");
		(dialog.dialogueLabel, dialog.narratorSprite) = (L(dialog.gameObject, "Dialogue"), S(dialog.gameObject, "Narrator"));
		// The dialogue label itself carries the TransformBehaviour the dialog animates.
		dialog.aniObject = dialog.dialogueLabel.gameObject.AddComponent<TransformBehaviour>();
		Btns(dialog.gameObject, dialog, "DialogOkButton=OnOkButtonClicked");
		var swipe = TutorialSample<TutorialSwifeGuideUI>("SwipeGuide");
		(swipe.dialogueLabel, swipe.narratorSprite, swipe.arrowSprite) = (L(swipe.gameObject, "Dialogue"), S(swipe.gameObject, "Narrator"), S(swipe.gameObject, "Arrow"));
		// The swipe guide's moving object is its arrow sprite.
		swipe.swifeGuideObject = swipe.arrowSprite.gameObject;
		var skillGuide = TutorialSample<TutorialSkillGuideUI>("SkillGuide");
		(skillGuide.dialogueLabel, skillGuide.narratorSprite, skillGuide.skillGuideObject) = (L(skillGuide.gameObject, "Dialogue"), S(skillGuide.gameObject, "Narrator"), Go(skillGuide.gameObject, "Pointer"));
		(tutorial.tutorialDialogueUiSample, tutorial.tutorialSwifeGuideUiSample, tutorial.tutorialSkillGuideUiSample) = (Asset(dialog).gameObject, Asset(swipe).gameObject, Asset(skillGuide).gameObject);

		var popups = Add<PopupManager>(managers, "PopupManager");
		popups.popupUiParent = Go(uiRoot, "PopupParent");
		// The popup prefabs are all built and stored on the manager before the scene wakes.
		BuildPopups(popups);
		// The label has text from the start, so whenever it is active it is listed on the screen.
		Add<LoadingUIPannel>(managers, "LoadingUIPannel").loadingObject = L(uiRoot, "Loading", "Loading...").gameObject;
		var damage = Add<UIDamageEffectPanel>(uiRoot, "DamagePanel");
		(damage.camera, damage.uiRoot) = (cam, uiRootScript);
		(damage.normalDamageLabelPrefab, damage.criticalDamageLabelPrefab) = (Asset(P<UILabel>("Damage")), Asset(P<UILabel>("CriticalDamage")));
		(damage.damageUpgradeEffectLabelPrefab, damage.criticalUpgradeEffectLabelPrefab) = (Asset(Text(P<UILabel>("DamageUp"), "Damage UP!")), Asset(Text(P<UILabel>("CriticalUp"), "Critical UP!")));
		(damage.perfectEffectLabelPrefab, damage.blockValueEffectLabelPrefab) = (Asset(Text(P<UILabel>("Perfect"), "PERFECT!")), Asset(P<UILabel>("NewTower")));
		var health = P<UIZombieHealth>("ZombieHealth");
		(health.frontProgress, health.middleProgress, health.valueLabel) = (Bar(health.gameObject, "ZombieHP"), Bar(health.gameObject, "ZombieHPTrail"), L(health.gameObject, "ZombieValue"));
		(health.fullColor, health.halfColor, health.lowColor) = (Color.green, Color.yellow, Color.red);
		var zombieItem = P<UIZombieItem>("ZombieItem");
		zombieItem.ItemSprite = S(zombieItem.gameObject, "Item");
		var caged = P<UIZombieValue>("CagedZombie");
		caged.valueLabel = L(caged.gameObject, "CagedZombieValue");
		(damage.uiZombieHealthPrefab, damage.uiZombieItemPrefab, damage.uiZombieValuePrefab) = (Asset(health), Asset(zombieItem), Asset(caged));

		// The board, the zombies, the camera effects and the ads.
		var tiles = Add<TileManager>(managers, "TileManager");
		(tiles.tileParent, tiles.centerOfTiles, tiles.tilePrefabSample) = (tileParent, Go(tileParent, "CenterOfTiles"), Asset(tile).gameObject);
		(tiles.battleFieldParent, tiles.battleFieldPrefabSample) = (Go(world, "BattleField"), Asset(P<BattleFieldTile>("BattleFieldTile")).gameObject);
		Add<BlockManager>(managers, "BlockManager").blockParent = Go(world, "Blocks");
		RegisterBlocks();
		// Each zombie kind becomes a prefab found at "Prefabs/Zombie/" + its name.
		foreach (string name in new[] { "Walker", "Runner", "Brute", "Tank", "GoldZombie" })
		{
			var z = P<Zombie>(name);
			z.characterModel = Go(z.gameObject, "Model");
			(z.animator, z.characterModelBody, z.heathBar) = (z.characterModel.AddComponent<Animator>(), Go(z.characterModel, "Body", 0, 0.5f, 0), Go(z.gameObject, "HealthBar", 0, 1.5f, 0));
			Asset(z, "Prefabs/Zombie/" + name);
		}
		var zm = Add<ZombieManager>(managers, "ZombieManager");
		(zm.zombieLayoutParent, zm.cage, zm.zombieWaveButton) = (zombies, cageObject, waveButton);
		(zm.zombieReadyPosObject, zm.goalPosObject) = (Go(zombies, "ReadyPos", W(0, 4).x, 0, W(0, 4).z), Go(zombies, "GoalPos", cage.x, 0, cage.z));
		var cameraEffect = Add<CameraEffectController>(managers, "CameraEffectController");
		(cameraEffect.uiRoot, cameraEffect.uiPanel, cameraEffect.cameraMove, cameraEffect.camera) = (uiRootScript, uiPanel, cameraMove, cam);
		// Screen reads this object's Animator state to report the truck.
		Add<AdsManager>(managers, "AdsManager").rewardAdsObject_IceCreamTruck = iceCream.gameObject;
		Add<EffectManager>(managers, "EffectManager").effectParent = Go(world, "Effects");

		// The ending cinema: the walls fall, the hands, then the game-over popup.
		var cinema = Add<EndingCinema>(world, "EndingCinema");
		var cinemaGo = cinema.gameObject;
		(cinema.outerWall, cinema.innerWall) = (Go(cinemaGo, "OuterWall"), Go(cinemaGo, "InnerWall"));
		(cinema.outerWallDamaged, cinema.innerWallDamaged) = (Go(cinemaGo, "OuterWallDamaged"), Go(cinemaGo, "InnerWallDamaged"));
		(cinema.outerDestroyEffect, cinema.innerDestroyEffect) = (Go(cinemaGo, "OuterDestroyEffect"), Go(cinemaGo, "InnerDestroyEffect"));
		(cinema.uiPanel, cinema.whiteSprite, cinema.blackSprite) = (uiPanel, S(cinemaGo, "White"), S(cinemaGo, "Black"));
		cinema.handEffectSprite = new List<UISprite> { S(cinemaGo, "Hand1"), S(cinemaGo, "Hand2"), S(cinemaGo, "Hand3") };
		cinema.innerAttakLine = Go(cinemaGo, "InnerAttackLine");
		// Three points at screen depth -3.2, one on each side of the centre and one in it.
		foreach (float s in new[] { -1f, 0f, 1f }) Go(cinema.innerAttakLine, "Point", W(s, -3.2f).x, 0, W(s, -3.2f).z);

		// GameManager last: its Start begins the game after every other Start has run.
		var game = Add<GameManager>(managers, "GameManager");
		(game.mainCamera, game.endingCinema, game.zombieWaveCanvas, game.gameLifeUI, game.tutorialUi) = (cam, cinema, wave, life, hint);
		(game.cageList, game.warTruckAnimator, game.removeAdButtonObject) = (cages, warTruck, removeAd.gameObject);
		game.attackStartPoint = Go(warTruck.gameObject, "AttackStartPoint", 0, 1, 0);
		// The option button also carries a CollectionButton, whose new-mark sprite Screen reports.
		var option = Btn(topUI, "OptionButton", game, "OnOptionButtonClicked").gameObject;
		option.AddComponent<CollectionButton>().notiNewIcon = S(option, "NewMark");
		// Calls OnStoreButtonClicked on the GameManager.
		Btns(topUI, game, "StoreButton");
		Btns(ui.currentMissionUI, game, "MissionButton=OnCurrentMissionButtonClicked");
		// The wave button was made without a target because the GameManager did not exist yet;
		// this line points it at the GameManager.
		waveButton.GetComponent<UIButton>().onClick[0].target = game;

		// A last pass over the whole scene; fields already set, by wiring or by earlier Asset
		// calls, are left alone.
		Defaults(root);
		// Activation is what wakes every component; the GameManager, added last, starts the game.
		root.SetActive(true);
		// ExampleGame.ScreenPoint projects through Camera.main, so taps on tiles and objects need
		// this camera set.
		Camera.SetMain(cam);
	}

	static UILabel Text(UILabel label, string text) { label.text = text; return label; }

	/// <summary>
	/// Serves both the three current-mission slots and the list popup's "MissionItem" prefab; the
	/// title label takes the given name and the others add suffixes such as "Progress".
	/// </summary>
	static CompleteMissionObject MissionObject(GameObject go, string name)
	{
		var m = go.AddComponent<CompleteMissionObject>();
		(m.missionTitleLabel, m.progressLabel, m.progress) = (L(go, name), L(go, name + "Progress"), Bar(go, name + "Bar"));
		(m.rewardIconSprite, m.checkSprite, m.bgSprite) = (S(go, "RewardIcon"), S(go, name + "Done"), S(go, "Bg"));
		return m;
	}

	/// <summary>
	/// The root gets a UIWidget from P, then the tutorial script T on the same object.
	/// </summary>
	static T TutorialSample<T>(string name) where T : MonoBehaviour => P<UIWidget>(name).gameObject.AddComponent<T>();

	// Prefabs/Block/Block_N: towers 2..131072 each with the bullet of its kind (by tower name), zombie blocks -2..-131072, the wreck Block_0.
	static void RegisterBlocks()
	{
		// Filled in the order of the type array below; the block loop picks bullets by index into
		// this list.
		var bullets = new List<Bullet>();
		foreach (Type type in new[] { typeof(BulletBasic), typeof(BulletKnife), typeof(BulletCrowbow), typeof(BulletAxe), typeof(BulletShotgun), typeof(BulletBalkan), typeof(BulletCannon), typeof(BulletMissile), typeof(BulletGuard) })
		{
			Bullet bullet = AddType<Bullet>(Prefab(type.Name), type);
			// GetFields returns public fields only; each one of GameObject or component type still
			// null gets a child named after the field.
			foreach (FieldInfo f in type.GetFields())
				if (f.GetValue(bullet) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
				{
					var part = Go(bullet.gameObject, f.Name);
					// A GameObject field takes the child itself, a component field a new component
					// of exactly that field's type on the child.
					f.SetValue(bullet, f.FieldType == typeof(GameObject) ? part : AddType<Component>(part, f.FieldType));
				}
			bullets.Add(Asset(bullet));
		}
		// Level 0 gives only the wreck Block_0; each level 1 to 17 gives +(1<<level) and
		// -(1<<level), e.g. level 1 gives 2 and -2 and level 17 gives 131072 and -131072, so 35
		// block prefabs in all.
		for (int level = 0; level <= 17; level++)
			foreach (int value in level == 0 ? new[] { 0 } : new[] { 1 << level, -(1 << level) })
			{
				var block = P<Block>("Block_" + value);
				block.plateMeshRender = Add<MeshRenderer>(block.gameObject, "Plate");
				// Only towers (positive values) get a bullet: the character at level-1 in the
				// 17-character string, minus '0', is the index in the nine-entry bullet list, so
				// each character must be a digit below 9.
				if (value > 0) block.bulletPrefabSample = bullets["01230456667876777"[level - 1] - '0'];
				if (value == 0)
				{
					// Only the wreck block carries the rebuilding component with its two stage
					// objects.
					var wreck = block.gameObject.AddComponent<DestoryBuildingBlock>();
					(wreck.buildingAnimationObject, wreck.completeBuildingObject) = (Go(block.gameObject, "Rebuilding"), Go(block.gameObject, "Rebuilt"));
				}
				Asset(block, "Prefabs/Block/Block_" + value);
			}
	}

	// The popups PopupManager opens, with the labels and buttons their classes read.
	static void BuildPopups(PopupManager popups)
	{
		var over = P<GameOverPopup>("GameOverPopup");
		GameObject go = over.gameObject, main = over.gameOverPopupObject = Go(go, "Result"), share = over.sharePopupObject = Go(go, "ShareMode");
		(over.popupTitleLabel, over.mainImage, over.scoreLabel) = (L(main, "ResultTitle"), S(main, "ResultImage"), L(main, "ResultScore"));
		(over.timeLabel, over.turnLable, over.zombieKillLabel) = (L(main, "ResultTime"), L(main, "ResultTurns"), L(main, "ResultKills"));
		// The bare names resolve to OnOkButtonClicked and OnShareButtonClicked; Rank calls
		// OnShowRankButtonClicked.
		Btns(main, over, "OkButton", "ShareButton", "RankButton=OnShowRankButtonClicked");
		(over.buttonShare, over.buttonCameara) = (Btn(share, "SocialShareButton", over, "OnSicalShareButtonClicked"), Btn(share, "CameraButton", over, "OnCameraButtonClicked"));
		Btns(share, over, "CloseShareButton=OnCloseShareModeButtonClicked");
		var sharePanel = over.sharePannelObject = Go(go, "SharePanel");
		(over.shareMainImage, over.shareScoreLabel, over.shareTimeLabel) = (S(sharePanel, "ShareImage"), L(sharePanel, "ShareScore"), L(sharePanel, "ShareTime"));
		(over.shareTurnLable, over.shareZombieKillLabel, over.shareZombieWaveLabel) = (L(sharePanel, "ShareTurns"), L(sharePanel, "ShareKills"), L(sharePanel, "ShareWave"));
		over.whiteSprite = S(go, "Flash");
		// Stored as the sample PopupManager copies for game over; each popup below is stored the
		// same way on its own field.
		popups.gameOverPopupSample = Asset(over).gameObject;

		var store = P<StorePopup>("StorePopup");
		store.iapPurchaseButtonList = new List<IapPurchaseButton>();
		foreach (string item in new[] { "Undo", "Constructor", "Cleaner", "Vaccine" })
		{
			var b = Btn<IapPurchaseButton>(store.gameObject, "Buy" + item + "Button", "OnPurchaseButtonClicked");
			(b.sku, b.countLabel, b.priceLabel) = ("item_" + item.ToLower() + "_pack", L(b.gameObject, item + "PackCount"), L(b.gameObject, item + "PackPrice"));
			store.iapPurchaseButtonList.Add(b);
		}
		Btns(store.gameObject, store, "CloseButton");
		popups.storePopupSample = Asset(store).gameObject;

		var option = P<OptionPopup>("OptionPopup");
		go = option.gameObject;
		(option.bgmIconSprite, option.bgmLabel, option.sfxIconSprite, option.sfxLabel) = (S(go, "MusicIcon"), L(go, "Music"), S(go, "SoundIcon"), L(go, "Sound"));
		option.socialLinkButtonSprite = S(go, "SocialLinkIcon");
		// Each bare name becomes On + name + Clicked, so "RestartButton" calls
		// OnRestartButtonClicked.
		Btns(go, option, "CloseButton", "MusicButton=OnBgmButtonClicked", "SoundButton=OnSfxButtonClicked", "AchievementButton", "LeaderboardButton=OnLeaderBoardButtonClicked",
			"RestoreButton=OnRestorePurchaseButtonClicked", "HelpButton=OnTutorialButtonClicked", "RestartButton", "CollectionButton", "MissionListButton", "LanguageButton", "SocialLinkButton");
		popups.optionPopupSample = Asset(option).gameObject;

		var alert = P<GameAlertPopup>("GameAlertPopup");
		go = alert.gameObject;
		(alert.labelTitle, alert.labelMessage, alert.okButtonBundleObject, alert.yesnoButtonBundleObject) = (L(go, "AlertTitle"), L(go, "AlertMessage"), Go(go, "Ok"), Go(go, "YesNo"));
		Btns(alert.okButtonBundleObject, alert, "OkButton");
		// The Yes and No buttons reuse the OK and cancel handlers; FindButton only looks inside
		// the front popup, so these OkButton names do not clash with other popups' OkButtons.
		Btns(alert.yesnoButtonBundleObject, alert, "YesButton=OnOkButtonClicked", "NoButton=OnCancelButtonClicked");
		popups.gameAlertPopupSample = Asset(alert).gameObject;

		var help = P<TutorialPopup>("TutorialPopup");
		// Three page sprites; Screen counts the page from the one whose sprite name ends with
		// "page02".
		help.pager = new List<UISprite> { S(help.gameObject, "Page1"), S(help.gameObject, "Page2"), S(help.gameObject, "Page3") };
		help.scroll = Add<UIScrollView>(help.gameObject, "Pages");
		help.scroll.gameObject.AddComponent<UIPanel>();
		// ExampleGame.Swipe drags this scroll view 544 per left or right swipe, so two such steps
		// of overflow leave room for three pages.
		help.scroll.contentOverflow = 544 * 2;
		L(help.gameObject, "HelpTitle", "How to play");
		Btns(help.gameObject, help, "OkButton");
		popups.tutorialPopupSample = Asset(help).gameObject;

		var collection = P<CollectionPopup>("CollectionPopup");
		var card = P<TowerCollectionObject>("TowerCard");
		go = card.gameObject;
		(card.nameLabel, card.descLabel, card.cardPlateObject, card.unlockObject) = (L(go, "TowerName"), L(go, "TowerLevel"), Go(go, "Card"), Go(go, "Locked"));
		(card.unlockLabel, card.newIconSprite, card.bgSprite) = (L(card.unlockObject, "UnlockHint"), S(go, "New"), S(go, "Bg"));
		(collection.gridObject, collection.towerCollectionObjectSample) = (Go(collection.gameObject, "Grid", -200, 500), Asset(card).gameObject);
		Btns(collection.gameObject, collection, "CloseButton");
		popups.collectionPopupSample = Asset(collection).gameObject;

		var daily = P<DailyBonusPopup>("DailyBonusPopup");
		(daily.labelTitle, daily.labelMessage, daily.itemIconSprite) = (L(daily.gameObject, "BonusTitle", "Daily Bonus"), L(daily.gameObject, "BonusMessage"), S(daily.gameObject, "BonusIcon"));
		Btns(daily.gameObject, daily, "OkButton");
		popups.dailyBonusPopupSample = Asset(daily).gameObject;

		var list = P<MissionListPopup>("MissionListPopup");
		(list.gridObject, list.missionObjectSample) = (Go(list.gameObject, "Grid", 0, 500), Asset(MissionObject(Prefab("MissionItem"), "Mission")).gameObject);
		var total = Add<TotalMissionProgressObject>(list.gameObject, "TotalProgress");
		(total.progressBar, total.progressLabel) = (Bar(total.gameObject, "TotalBar"), L(total.gameObject, "MissionsCleared"));
		Btns(list.gameObject, list, "CloseButton");
		popups.missionListPopupSample = Asset(list).gameObject;

		var tutorialReward = P<TutorialRewardPopup>("TutorialRewardPopup");
		tutorialReward.itemList = new List<TutorialRewardItem>();
		foreach (EItemType type in new[] { EItemType.Item_Undo, EItemType.Item_Constructor, EItemType.Item_Cleaner, EItemType.Item_Vaccine })
		{
			// Item_Undo gives "UndoReward", with labels UndoRewardName and UndoRewardCount.
			string name = type.ToString().Substring(5) + "Reward";
			var item = Add<TutorialRewardItem>(tutorialReward.gameObject, name);
			(item.itemType, item.itemIconSprite, item.itemNameLabel, item.amountLabel) = (type, S(item.gameObject, "Icon"), L(item.gameObject, name + "Name"), L(item.gameObject, name + "Count"));
			tutorialReward.itemList.Add(item);
		}
		Btns(tutorialReward.gameObject, tutorialReward, "OkButton");
		popups.tutorialRewardPopupSample = Asset(tutorialReward).gameObject;

		var language = P<LanguageSettingPopup>("LanguageSettingPopup");
		// Reads languages before any Defaults pass has run on this popup, so the array must
		// already be set when the component is added; each language gets a check sprite named
		// after it.
		language.checkObjects = Array.ConvertAll(language.languages, name => S(language.gameObject, name + "Check").gameObject);
		// One button per language, calling On + language + "ButtonClicked".
		foreach (string name in language.languages) Btns(language.gameObject, language, name + "Button");
		Btns(language.gameObject, language, "CloseButton");
		popups.languagePopupSample = Asset(language).gameObject;
	}
}

// The ice-cream truck's animation clips: only "Appear" brings the truck onto the screen, so only then can a tap hit it.
class TruckClips : MonoBehaviour
{
	/// <summary>
	/// Runs after the frame's Updates, so the collider follows the animator state set during that
	/// frame.
	/// </summary>
	void LateUpdate() => GetComponent<BoxCollider>().enabled = GetComponent<Animator>().state == "Appear";
}
