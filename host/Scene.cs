/*
 * Creates the whole object tree once at start: a camera, the Game object with its fader and rate
 * prompt, and a GameSystem root holding the menu, more-games list, huds, map, level select and
 * in-game board. Small helpers make objects, placeholder sprites, box colliders and digit rows,
 * and Build fills the public fields of each script with the objects, sprites, clips and prefabs it
 * uses. Objects must exist before they are assigned, so the hud area is made before the board that
 * takes it. Panels that start hidden are deactivated as they are finished, and GameSystem last of
 * all.
 */
using UnityEngine;

/// <summary>
/// Builds what the engine's scene would hold: the objects, their scripts, the links between them and
/// the prefabs, on the 640 x 960 screen (world x -3.2..3.2, y -3.92..5.68 once CGame has set the
/// camera). Sprites are placeholders: a name and a size, no art.
/// </summary>
public static class Scene
{
	//========================================================================
	static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0f)
	{
		// With no parent the object is a root, so the position is also its world position.
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	//========================================================================
	static GameObject Prefab(string name)
	{
		return GameObject.CreatePrefab(name);
	}
	//========================================================================
	static GameObject Spr(GameObject go, string sprite, float w = 0.5f, float h = 0.5f)
	{
		// A null name leaves the renderer with no sprite; Init calls later set one, and Show skips
		// the object until then.
		go.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : new Sprite(sprite, w, h);
		return go;
	}
	//========================================================================
	static Collider2D Box(GameObject go, float w, float h, float y = 0f)
	{
		// The offset moves the box along y only, so a strip can sit away from its object's origin.
		Collider2D col = go.AddComponent<Collider2D>();
		col.size = new Vector2(w, h);
		col.offset = new Vector2(0f, y);
		return col;
	}
	//========================================================================
	static Sprite[] Sprites(string prefix, int count, float w = 0.5f, float h = 0.5f)
	{
		Sprite[] sprites = new Sprite[count];
		// Names run from prefix0 upward, so Sprites("digit", 10) gives digit0 to digit9.
		for(int i = 0; i < count; i++)
			sprites[i] = new Sprite(prefix + i, w, h);
		return sprites;
	}
	//========================================================================
	static AudioClip Clip(string name)
	{
		// Every short effect clip is 0.3 seconds long; the music is made separately.
		return new AudioClip(name, 0.3f);
	}
	//========================================================================
	static GameObject[] Digits(GameObject parent, string name, int count, float x, float y, float step, float z = 0f)
	{
		GameObject[] digits = new GameObject[count];
		// Each digit starts as digit0 and sits step units right of the previous one.
		for(int i = 0; i < count; i++)
			digits[i] = Spr(Obj(name + i, parent, x + i * step, y, z), "digit0", 0.25f, 0.35f);
		return digits;
	}
	//========================================================================
	static GameObject Button(GameObject parent, string name, float x, float y, float z, float w = 1f, float h = 1f)
	{
		// The sprite is named after the button and the collider matches the sprite's size.
		GameObject go = Spr(Obj(name, parent, x, y, z), name, w, h);
		Box(go, w, h);
		return go;
	}
	//========================================================================
	public static void Build()
	{
		GameObject camObj = Obj("Main Camera", null, 0f, 0f, -10f);
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		// An orthographic size of 4.8 gives a view 9.6 units high, and on the 2:3 screen 6.4 units
		// wide, which is the size of every full-screen background here.
		cam.orthographic = true;
		cam.orthographicSize = 4.8f;

		// The digit sprites are shared by the hud, the level icons, the win pop-up and the points
		// emitter.
		Sprite[] digits = Sprites("digit", 10, 0.25f, 0.35f);
		Sprite[] temples = Sprites("temple", 6, 1.6f, 1.4f);
		Sprite[] balls = Sprites("ball", 42);
		// Entries 8 to 14 become wall1 to wall7 (i - 7), and entries 28, 35, 40 and 41 get their
		// own names. Because CBall indexes this array by the raw colour code, these positions are
		// the codes and must not move.
		for(int i = 8; i <= 14; i++)
			balls[i] = new Sprite("wall" + (i - 7), 0.5f, 0.5f);
		balls[28] = new Sprite("inert", 0.5f, 0.5f);
		balls[35] = new Sprite("colourBall", 0.5f, 0.5f);
		balls[40] = new Sprite("bomb", 0.5f, 0.5f);
		balls[41] = new Sprite("fireball", 0.5f, 0.5f);

		//---------------- game, splash fader and rate prompt
		GameObject gameObj = Obj("Game", null, 0f, 0f);
		// Scripts find this object by the "Game" tag, as the menu and pop-ups do before playing a
		// sound.
		gameObj.tag = "Game";
		gameObj.AddComponent<AudioSource>();
		gameObj.AddComponent<CAds>();
		CGame game = gameObj.AddComponent<CGame>();
		game.cam = cam;
		game.mainClip = new AudioClip("music", 180f);
		// y 0.88 is the middle of the view from -3.92 to 5.68, and z -9 puts the splash in front
		// of everything but the camera at -10.
		game.pFader = Spr(Obj("Fader", gameObj, 0f, 0.88f, -9f), "splash", 6.4f, 9.6f);
		game.pRate = Spr(Obj("Rate", gameObj, 0f, 0.5f, -8f), "ratePrompt", 4f, 3f);
		game.pRate.AddComponent<CRate>().cam = cam;
		Spr(Obj("rateLater", game.pRate, -1.5f, -0.75f), "rateLater", 1.2f, 1.2f);
		Spr(Obj("rateYes", game.pRate, 1.5f, -0.75f), "rateYes", 1.2f, 1.2f);
		// The rate prompt starts hidden; its two choices are plain sprites.
		game.pRate.SetActive(false);

		// Every screen of the game hangs under this root, which is switched off at the end of
		// Build.
		GameObject system = Obj("GameSystem", null, 0f, 0f);
		game.pGameSystem = system;

		//---------------- main menu: play, more games, music
		GameObject menuObj = Spr(Obj("MainMenu", system, 0f, 0f, 2f), "menuBackground", 6.4f, 9.6f);
		menuObj.tag = "MainMenu";
		// The menu's click sound plays through this AudioSource.
		menuObj.AddComponent<AudioSource>();
		CMenu menu = menuObj.AddComponent<CMenu>();
		menu.cam = cam;
		menu.click = Clip("click");
		GameObject play = Button(menuObj, "buttonPlay", 0f, 1f, -1f, 2f, 1f);
		GameObject more = Button(menuObj, "buttonMoreGames", 0f, -0.5f, -1f, 2.4f, 1f);
		menu.MsxButton = Button(menuObj, "buttonMusic", -2.2f, -3f, -1f);
		menu.MsxSprites = new Sprite[] { new Sprite("musicOff", 1f, 1f), new Sprite("musicOn", 1f, 1f) };
		// This order is the index CMenu switches on: 0 play, 1 music, 2 more games.
		menu.MenuColliders = new Collider2D[] { play.GetComponent<Collider2D>(), menu.MsxButton.GetComponent<Collider2D>(), more.GetComponent<Collider2D>() };
		game.pMainMenu = menuObj;

		//---------------- more games
		GameObject moreObj = Spr(Obj("MoreGames", system, 0f, 0f), "moreGamesBackground", 6.4f, 9.6f);
		CMoreGames moreGames = moreObj.AddComponent<CMoreGames>();
		moreGames.cam = cam;
		moreGames.pMainMenu = menuObj;
		moreGames.pBackButton = Spr(Obj("moreGamesBack", moreObj, 2.6f, 0f, -1f), "buttonBack", 1f, 1f);
		// The banner is the only object in this panel built with its own collider from Box.
		moreGames.pBanerCollider = Box(Spr(Obj("banner", moreObj, 0f, 4.9f, -1f), "banner", 6.4f, 1.2f), 6.4f, 1.2f);
		moreGames.pItems = Obj("Items", moreObj, 0f, 0f);
		moreGames.pIcons = Sprites("gameIcon", 8, 1.6f, 1.6f);
		moreGames.pBackgroundSprites = Sprites("rowBackground", 2, 6.4f, 2f);
		// Each row of the list is a copy of this prefab; the collider on the row is the one a tap
		// is tested against.
		GameObject row = Prefab("BanerRow");
		Box(row, 6.4f, 2f);
		CBaner baner = row.AddComponent<CBaner>();
		// Icon and background start empty and are filled by CBaner.Init.
		baner.Icon = Spr(Obj("Icon", row, -2.2f, 0f, -0.1f), null);
		baner.Background = Spr(Obj("Background", row, 0f, 0f, 0.1f), null);
		baner.NameText = Obj("Name", row, -1f, 0.3f, -0.1f).AddComponent<TextMesh>();
		baner.PriceText = Obj("Price", row, -1f, -0.3f, -0.1f).AddComponent<TextMesh>();
		moreGames.pIconPrefab = row;
		menu.MoreGames = moreObj;
		moreObj.SetActive(false);

		//---------------- main hud: menu bar with its info text, in-game hud
		GameObject hudObj = Obj("MainHud", system, 0f, 0f, -0.5f);
		hudObj.tag = "MainHud";
		CMainHud mainHud = hudObj.AddComponent<CMainHud>();
		// The bar is 0.8 high at y 5.3, so it spans 4.9 to 5.7, at the top of the view.
		mainHud.MenuHud = Spr(Obj("MenuHud", hudObj, 0f, 5.3f), "menuHud", 6.4f, 0.8f);
		// The info text starts without a sprite; InfoTextSprites supplies the temple and level
		// prompts.
		mainHud.InfoText = Spr(Obj("InfoText", mainHud.MenuHud, 0f, 0f, -0.1f), null);
		mainHud.InfoTextSprites = new Sprite[] { new Sprite("infoChooseTemple", 4f, 0.5f), new Sprite("infoChooseLevel", 4f, 0.5f) };
		GameObject inHud = Obj("InGameHud", hudObj, 0f, 0f);
		inHud.tag = "InGameHud";
		inHud.AddComponent<AudioSource>();
		CHud hud = inHud.AddComponent<CHud>();
		mainHud.InGameHud = inHud;
		hud.cam = cam;
		hud.Arrow = Obj("Arrow", inHud, 0f, -3.3f);
		// The arrow sprite sits 0.6 above its pivot, so turning the Arrow object swings it around
		// the current ball.
		hud.ArrowObject = Spr(Obj("ArrowSprite", hud.Arrow, 0f, 0.6f), "arrow0", 0.3f, 1f);
		hud.CurrentBall = Spr(Obj("CurrentBall", inHud, 0f, -3.3f, -0.2f), "ball1");
		hud.NextBall = Spr(Obj("NextBall", inHud, -0.75f, -3.65f), "ball1");
		hud.Next2Ball = Spr(Obj("Next2Ball", inHud, -1.25f, -3.65f), "ball1");
		hud.ProgressBar = Spr(Obj("ProgressBar", inHud, 0f, 4.95f), "progressBar", 4.56f, 0.2f);
		// The three bonus icons are also the last three entries of pButtons.
		hud.BonuseIcons = new GameObject[] {
			Spr(Obj("BonusColour", inHud, 1.4f, -3.45f), "bonusColour", 0.7f, 0.7f),
			Spr(Obj("BonusBomb", inHud, 2.2f, -3.45f), "bonusBomb", 0.7f, 0.7f),
			Spr(Obj("BonusFireball", inHud, 3f, -3.45f), "bonusFireball", 0.7f, 0.7f) };
		// The swap button has no sprite and no collider of its own.
		hud.pButtons = new GameObject[] {
			Spr(Obj("PauseButton", inHud, -2.6f, -3.4f), "buttonPause", 0.9f, 0.9f),
			Spr(Obj("SwapButton", inHud, -1f, -3.55f), null),
			hud.BonuseIcons[0], hud.BonuseIcons[1], hud.BonuseIcons[2] };
		hud.pLevelNumbers = Digits(inHud, "Level", 3, -2.95f, 5.35f, 0.25f);
		// Six digits from -0.625 in steps of 0.25 end at 0.625, centred on x 0.
		hud.ScoreCounter = Digits(inHud, "Score", 6, -0.625f, 5.35f, 0.25f);
		hud.DiamondsCounter = Digits(inHud, "Gems", 3, 2.35f, 5.35f, 0.25f);
		// The hit marker is a prefab; copies go under HitMarkerParent.
		GameObject marker = Spr(Prefab("HitMarker"), "dot0", 0.1f, 0.1f);
		marker.AddComponent<CHitMarker>().SpritesArray = Sprites("dot", 9, 0.1f, 0.1f);
		hud.HitMarkerPrefab = marker;
		hud.HitMarkerParent = Obj("HitMarkers", inHud, 0f, 0f);
		hud.AnimsBonusBallArray = new GameObject[] {
			Spr(Obj("BombAnim", inHud, 0f, -3.3f, -0.3f), "bomb"),
			Spr(Obj("FireballAnim", inHud, 0f, -3.3f, -0.3f), "fireball") };
		hud.pDigitsSprite = digits;
		// Eight sprites: colours 1 to 7 and then the colour ball at index 35.
		hud.BallsArray = new Sprite[] { balls[1], balls[2], balls[3], balls[4], balls[5], balls[6], balls[7], balls[35] };
		hud.ArrowsArray = Sprites("arrow", 10, 0.3f, 1f);
		hud.Clips = new AudioClip[] { Clip("click"), Clip("money") };
		// A box 1.1 high at y -3.5 spans -4.05 to -2.95, covering the bottom strip with the arrow,
		// next balls and bonus icons; the board receives it as HudCollider.
		Collider2D hudArea = Box(Obj("HudArea", inHud, 0f, -3.5f, -0.5f), 6.4f, 1.1f);
		inHud.SetActive(false);
		// The hud is built active so its children can be set up, then hidden with its parent.
		hudObj.SetActive(false);

		//---------------- map: six temples, back button, rays, locked notice
		GameObject mapObj = Spr(Obj("Map", system, 0f, 0f, 1f), "mapBackground", 6.4f, 9.6f);
		// Other scripts can find the map by this tag.
		mapObj.tag = "Map";
		mapObj.AddComponent<AudioSource>();
		CMap map = mapObj.AddComponent<CMap>();
		map.cam = cam;
		map.click = Clip("click");
		map.MainMenu = menuObj;
		map.MainHud = hudObj;
		map.Totems = new GameObject[6];
		// Six temple colliders plus the back button make seven entries.
		map.MapColliders = new Collider2D[7];
		for(int i = 0; i < 6; i++)
		{
			// Temples alternate left and right in pairs, two units apart: 0 and 1 at y 3.6, 2 and
			// 3 at 1.6, 4 and 5 at -0.4.
			GameObject temple = Obj("Temple" + i, mapObj, i % 2 == 0 ? -1.4f : 1.4f, 3.6f - (i / 2) * 2f, -1f);
			CMapIcon icon = temple.AddComponent<CMapIcon>();
			icon.cam = cam;
			// Each temple has a lit and a locked background and a lock on top; CMapIcon chooses
			// which are shown.
			icon.ActiveBkg = Spr(Obj("ActiveBkg", temple, 0f, 0f), "temple" + i, 1.6f, 1.4f);
			icon.InActiveBkg = Spr(Obj("InActiveBkg", temple, 0f, 0f), "templeLocked" + i, 1.6f, 1.4f);
			icon.Lock = Spr(Obj("Lock", temple, 0f, 0f, -0.1f), "lock");
			map.Totems[i] = temple;
			map.MapColliders[i] = Box(temple, 1.6f, 1.4f);
		}
		// Index 6 is the back button, after the six temples.
		map.MapColliders[6] = Button(mapObj, "mapBack", -2.5f, -3f, -1f).GetComponent<Collider2D>();
		map.Rays = Obj("Rays", mapObj, 0f, 0f, -0.5f);
		map.Rays.AddComponent<CRays>();
		CFlare flare = map.Rays.AddComponent<CFlare>();
		flare.flare = Spr(Obj("RaysSprite", map.Rays, 0f, 0f), "rays", 2.4f, 2.4f);
		// The rays carry both a CRays and a CFlare and start hidden.
		flare.angle = 1f;
		map.Rays.SetActive(false);
		// The locked notice sits at z -2, in front of the temples at -1.
		map.PopUp = Spr(Obj("MapPopUp", mapObj, 0f, 0f, -2f), "lockedNotice", 5f, 4f);
		CMapPopUp popUp = map.PopUp.AddComponent<CMapPopUp>();
		popUp.cam = cam;
		popUp.Map = mapObj;
		popUp.BackCollider = Button(map.PopUp, "popUpBack", 0f, -1.2f, -1f).GetComponent<Collider2D>();
		map.PopUp.SetActive(false);
		menu.Map = mapObj;
		mapObj.SetActive(false);

		//---------------- level select
		GameObject levelsObj = Spr(Obj("Levels", system, 0f, 0f, -3f), "levelsBackground", 6.4f, 9.6f);
		levelsObj.tag = "Levels";
		levelsObj.AddComponent<AudioSource>();
		CLevelIcons levels = levelsObj.AddComponent<CLevelIcons>();
		levels.cam = cam;
		levels.click = Clip("click");
		levels.Totems = Sprites("levelsTotem", 6, 1.6f, 1f);
		levels.LevelsTotem = Spr(Obj("LevelsTotem", levelsObj, 0f, 4.2f, -0.1f), "levelsTotem0", 1.6f, 1f);
		levels.BackToMainMenuCollider = Button(levelsObj, "levelsBack", -2.5f, -3.2f, -1f).GetComponent<Collider2D>();
		// These values set the size and start of the grid that CLevelIcons lays out.
		levels.fIconW = 1.4f;
		levels.fIconH = 1.2f;
		levels.fIconX = -2.1f;
		levels.fIconY = 2.6f;
		// Both prefabs are the same icon with two or three digits.
		levels.pIconPrefab = LevelIcon("Icon", 2, digits);
		levels.pIcon2Prefab = LevelIcon("Icon2", 3, digits);
		map.LevelsIcons = levelsObj;
		levelsObj.SetActive(false);

		//---------------- in game: controller, pop-ups, board
		GameObject inGameObj = Obj("InGame", system, 0f, 0f);
		// Other scripts find the in-game controller by this tag; the new-temple pop-up calls its
		// ShowMap this way.
		inGameObj.tag = "InGame";
		CInGame inGame = inGameObj.AddComponent<CInGame>();
		inGame.cam = cam;
		inGame.menu = menuObj;
		inGame.Map = mapObj;
		// Each pop-up is a prefab built by its own method below.
		inGame.PausePopUpPrefab = PausePopUp();
		inGame.InGameWinPopUpPrefab = WinPopUp(digits, temples);
		inGame.InGameFailedPopUpPrefab = FailedPopUp();
		inGame.NextTemplePopUpPrefab = NextTemplePopUp(temples);
		game.pInGame = inGameObj;

		GameObject boardObj = Obj("Board", inGameObj, 0f, 0f);
		boardObj.tag = "Board";
		boardObj.AddComponent<AudioSource>();
		// With an offset of -4.6 the board's collider is a thin strip at the bottom of the view,
		// away from the board's origin.
		Box(boardObj, 6.4f, 0.4f, -4.6f);
		CBoard board = boardObj.AddComponent<CBoard>();
		board.cam = cam;
		board.pHud = inHud;
		board.HudCollider = hudArea;
		// CBoard indexes this array, so the order win, spiral down, spiral up must stay.
		board.sample = new AudioClip[] { Clip("win"), Clip("spiralDown"), Clip("spiralUp") };
		board.BallsParent = Obj("Balls", boardObj, 0f, 0f);
		// The top bar is a child of the balls parent, with its own tag and collider.
		GameObject upBar = Spr(Obj("UpBar", board.BallsParent, 0f, 5f), "upBar", 6.4f, 0.2f);
		upBar.tag = "UpBar";
		Box(upBar, 6.4f, 0.2f);
		// z 5 puts the board background behind everything else; BackgroundsArray holds six choices
		// for it.
		board.BoardBackground = Spr(Obj("BoardBackground", boardObj, 0f, 0.88f, 5f), "boardBackground0", 6.4f, 9.6f);
		board.BackgroundsArray = Sprites("boardBackground", 6, 6.4f, 9.6f);
		board.ItemPrefab = Item(balls, digits);
		// The shot ball uses the same ball array as board balls, so it shares their colour codes.
		GameObject shot = Spr(Prefab("ShotBall"), "ball1");
		Box(shot, 0.4f, 0.4f);
		shot.AddComponent<CShotBall>().BallSpriteArray = balls;
		board.ShotBallPrefab = shot;
		board.BlastPrefab = Spr(Prefab("Blast"), "blast", 1.6f, 1.6f);
		board.BlastPrefab.AddComponent<CBlast>();
		inGame.pBoard = boardObj;
		inGameObj.SetActive(false);

		// Deactivating the root hides every screen at once; the Game object stays active and turns
		// screens on.
		system.SetActive(false);
	}
	//========================================================================
	static GameObject LevelIcon(string name, int count, Sprite[] digits)
	{
		GameObject icon = Spr(Prefab(name), "icon", 1.2f, 1f);
		CIcon cIcon = icon.AddComponent<CIcon>();
		cIcon.pBackgroundsSprite = new Sprite[] { new Sprite("iconLocked", 1.2f, 1f), new Sprite("icon", 1.2f, 1f) };
		cIcon.pNumbersSprite = digits;
		// The digit row is centred: for three digits the start is -0.125 * 2 = -0.25, giving
		// -0.25, 0 and 0.25.
		cIcon.pNumbers = Digits(icon, "Digit", count, -0.125f * (count - 1), 0.1f, 0.25f, -0.1f);
		cIcon.pLock = Spr(Obj("Lock", icon, 0.35f, -0.3f, -0.2f), "lock");
		return icon;
	}
	//========================================================================
	static GameObject Item(Sprite[] balls, Sprite[] digits)
	{
		// The particle is a prefab inside the emitter prefab, which both the item and the drop
		// item use.
		GameObject particle = Spr(Prefab("Particle"), "particle0", 0.1f, 0.1f);
		GameObject particles = Prefab("ParticleEmiter");
		CParticleEmiter emiter = particles.AddComponent<CParticleEmiter>();
		emiter.ParticlePrefab = particle;
		emiter.ParticleSprites = Sprites("particle", 2, 0.1f, 0.1f);

		GameObject points = Prefab("PointsEmiter");
		CPointsEmiter pointsEmiter = points.AddComponent<CPointsEmiter>();
		// The points emitter builds numbers from copies of this digit prefab.
		pointsEmiter.DigitPrefab = Spr(Prefab("PointsDigit"), "digit0", 0.25f, 0.35f);
		pointsEmiter.DigitsSprite = digits;

		GameObject info = Spr(Prefab("InfoEmiter"), "combo0", 1.5f, 0.5f);
		info.AddComponent<CInfoEmiter>().InfoSprites = Sprites("combo", 8, 1.5f, 0.5f);

		// Four diamond and four money prefabs; the same arrays go to both CDropItem and CItem.
		GameObject[] diamonds = new GameObject[4];
		GameObject[] money = new GameObject[4];
		for(int i = 0; i < 4; i++)
		{
			diamonds[i] = Spr(Prefab("Diamond" + i), "diamond" + i);
			diamonds[i].AddComponent<Animator>();
			// Each diamond carries a mask sprite just in front of it.
			diamonds[i].AddComponent<CDiamond>().Mask = Spr(Obj("Mask", diamonds[i], 0f, 0f, -0.1f), "diamondMask");
			money[i] = Spr(Prefab("Money" + i), "money" + i);
		}

		// The drop item gets an AudioSource for its drop sound and a small box collider.
		GameObject drop = Prefab("DropItem");
		drop.AddComponent<AudioSource>();
		Box(drop, 0.4f, 0.4f);
		CDropItem dropItem = drop.AddComponent<CDropItem>();
		dropItem.sample = Clip("drop");
		dropItem.DiamondsPrefab = diamonds;
		dropItem.MoneyPrefab = money;
		dropItem.ParticleEmiterPrefab = particles;

		// The ball and bubble prefabs go inside each item and take their sprites from these
		// arrays.
		GameObject ball = Spr(Prefab("Ball"), "ball1");
		ball.AddComponent<CBall>().BallSpriteArray = balls;
		GameObject bubble = Spr(Prefab("Bubble"), "bubble0");
		bubble.AddComponent<CBubble>().BubbleSpriteArray = Sprites("bubble", 7);
		GameObject[] spirals = new GameObject[2];
		for(int i = 0; i < 2; i++)
		{
			// Index 0 is the upward spiral with DragDirect 0, index 1 the downward one with
			// DragDirect 1.
			spirals[i] = Prefab(i == 0 ? "SpiralUp" : "SpiralDown");
			CArrowAnim arrow = spirals[i].AddComponent<CArrowAnim>();
			arrow.DragDirect = i;
			arrow.Spiral = Spr(Obj("Spiral", spirals[i], 0f, 0f), "spiral");
			arrow.Arrow = Spr(Obj("SpiralArrow", spirals[i], 0f, 0f, -0.1f), i == 0 ? "arrowUp" : "arrowDown", 0.3f, 0.3f);
		}

		// The item prefab gathers every piece a board cell may show or spawn.
		GameObject item = Prefab("Item");
		item.AddComponent<AudioSource>();
		Box(item, 0.5f, 0.5f);
		CItem cItem = item.AddComponent<CItem>();
		cItem.click = Clip("pop");
		cItem.BallPrefab = ball;
		cItem.DiamondsPrefab = diamonds;
		cItem.MoneyPrefab = money;
		cItem.BubblePrefab = bubble;
		cItem.BonusesPrefab = spirals;
		cItem.TotemPrefab = Spr(Prefab("Totem"), "totem");
		cItem.ParticleEmiterPrefab = particles;
		cItem.PointsEmiterPrefab = points;
		cItem.InfoEmiterPrefab = info;
		cItem.DropItemPrefab = drop;
		return item;
	}
	//========================================================================
	static GameObject PopUpPanel(string name, string sprite, float w, float h)
	{
		// Pop-up scripts play their click through this AudioSource.
		GameObject panel = Spr(Prefab(name), sprite, w, h);
		panel.AddComponent<AudioSource>();
		return panel;
	}
	//========================================================================
	static GameObject PausePopUp()
	{
		GameObject panel = PopUpPanel("PausePopUp", "pausePanel", 5f, 4f);
		CInGamePausePopUp popUp = panel.AddComponent<CInGamePausePopUp>();
		popUp.sample = Clip("click");
		popUp.MenuButtons = new GameObject[] {
			Button(panel, "buttonRestart", -1.6f, -1.6f, -5f),
			Button(panel, "buttonMain", 0f, -1.6f, -5f),
			Button(panel, "buttonResume", 1.6f, -1.6f, -5f) };
		// Colliders are taken in button order, so index i of both arrays is the same button.
		popUp.MenuButtonsCollider = Colliders(popUp.MenuButtons);
		return panel;
	}
	//========================================================================
	static GameObject WinPopUp(Sprite[] digits, Sprite[] temples)
	{
		GameObject panel = PopUpPanel("WinPopUp", "winPanel", 5f, 5f);
		CInGameWinPopUp popUp = panel.AddComponent<CInGameWinPopUp>();
		popUp.sample = Clip("click");
		popUp.MenuButtons = new GameObject[] {
			Button(panel, "buttonRestart", -1.6f, -2.4f, -5f),
			Button(panel, "buttonMain", 0f, -2.4f, -5f),
			Button(panel, "buttonNext", 1.6f, -2.4f, -5f) };
		popUp.MenuButtonsCollider = Colliders(popUp.MenuButtons);
		// Six score digits and three gem digits sit on the panel's face.
		popUp.ScoreCounter = Digits(panel, "Score", 6, -0.625f, 0.3f, 0.25f, -0.1f);
		popUp.DiamondsCounter = Digits(panel, "Gems", 3, -0.25f, -0.3f, 0.25f, -0.1f);
		popUp.DigitsSprite = digits;
		// The totem starts with the first temple's sprite; TotemsSprite supplies the others.
		popUp.Totem = Spr(Obj("Totem", panel, 0f, 1.3f, -0.1f), "temple0", 1.6f, 1.4f);
		popUp.TotemsSprite = temples;
		return panel;
	}
	//========================================================================
	static GameObject FailedPopUp()
	{
		GameObject panel = PopUpPanel("FailedPopUp", "failedPanel", 5f, 4f);
		InGameFailedPopUp popUp = panel.AddComponent<InGameFailedPopUp>();
		popUp.sample = Clip("click");
		popUp.MenuButtons = new GameObject[] {
			Button(panel, "buttonRestart", -1f, -1.6f, -5f),
			Button(panel, "buttonMain", 1f, -1.6f, -5f) };
		popUp.MenuButtonsCollider = Colliders(popUp.MenuButtons);
		return panel;
	}
	//========================================================================
	static GameObject NextTemplePopUp(Sprite[] temples)
	{
		GameObject panel = PopUpPanel("NextTemplePopUp", "newTemplePanel", 5f, 5f);
		CNextTemplePopUp popUp = panel.AddComponent<CNextTemplePopUp>();
		popUp.sample = Clip("click");
		// The only button leads to the map.
		popUp.ButtonCollider = Button(panel, "buttonMap", 0f, -2.4f, -5f).GetComponent<Collider2D>();
		popUp.Totem = Spr(Obj("Totem", panel, 0f, 0.8f, -0.1f), "temple0", 1.6f, 1.4f);
		popUp.TotemsSprite = temples;
		return panel;
	}
	//========================================================================
	static Collider2D[] Colliders(GameObject[] buttons)
	{
		// The array has one entry per button, in the same order.
		Collider2D[] colliders = new Collider2D[buttons.Length];
		for(int i = 0; i < buttons.Length; i++)
			colliders[i] = buttons[i].GetComponent<Collider2D>();
		return colliders;
	}
	//========================================================================
}
