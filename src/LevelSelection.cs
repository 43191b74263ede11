/*
 * Builds and runs the paged level picker for one world. SlideIn calls InitView, which takes pooled
 * tiles and groups them into pages of twelve, adds one paging icon per page when there is more
 * than one page, and picks a single tile to glint; the panel is then animated on screen and
 * PostInit runs. Arrows, swipes, paging icons and drags all end in MoveToPage or the centring
 * callbacks, which keep _currentPage, the icons and the arrows in step. SetStandings runs after
 * each build and on every scores update, and may choose the glint tile if none was found. SlideOut
 * tweens the panel away and then returns every tile to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelection : MonoBehaviour {
	
	/// <summary>
	/// The panel rests at the visible position and slides in from the hidden one, far below;
	/// SlideOut sends it back there.
	/// </summary>
	private Vector3 _visiblePanelPosition = new Vector3 (1024f, 583f, 0f);
	private Vector3 _hiddenPanelPosition = new Vector3 (1024f, -1300f, 0f);
	private Vector3 _levelRotation = new Vector3 (0f, 0f, 0f);
	/// <summary>
	/// Starting tilt of 90 degrees about z for the slide-in; _levelRotation is the upright target
	/// it tweens to.
	/// </summary>
	private Vector3 _startingRotation = new Vector3 (0f, 0f, 90f);
	
	/// <summary>
	/// Tiles per page; the page count and every page-of-index calculation divide by this.
	/// </summary>
	private const int LEVELS_PER_VIEW = 12;
	
	private World currentWorld;
	
	public GameObject BagPrefab;
	public GameObject RankListItemPrefab;
	
	public GameObject bagPanelClipPointPrefab;
	public GameObject pagingIconPrefab;
	
	private Transform bagPanelTransform;
	private Transform pagingTransform;
	
	private int bagPanelCount;
	/// <summary>
	/// One entry per page, indexed by page number; InitView replaces the array on each build.
	/// </summary>
	private PanelIconCombo[] bagPanels;
	
	/// <summary>
	/// Keyed by the global level index, not the index within the world, so lookups add
	/// FirstLevelIndex.
	/// </summary>
	private Dictionary<int,LevelTile> levelTiles;
	
	private UIScrollView uiDraggablePanel;
	private UICenterOnChild uiCenterOnChildScript;
	
	private UIButton _arrowBack;
	private UIButton _arrowForward;
		
	/// <summary>
	/// Page that is centred or about to be; set by the glint rules and by updateCurrentPageMarkers.
	/// </summary>
	private int _currentPage;
	
	public RankingLegendScript _legend;
	public GameObject _legendButton;
	private UILabel _title;
	
	/// <summary>
	/// At most one tile glints per view; later rules only fill it when it is still null, except the
	/// came-from rule, which can replace the frontier choice.
	/// </summary>
	private LevelTile _glintBag;
	
	/// <summary>
	/// Every tile taken from the pool, so ReleaseEverythingToPool can hand each one back.
	/// </summary>
	private List<GameObject> _bagsFromPool;
	
	public UIRankingSidebar rankingSidebar;
	
	void Awake () {
		bagPanelTransform = transform.Find("Container/BagPanel");
		pagingTransform = transform.Find("Container/Paging");
		uiDraggablePanel = bagPanelTransform.GetComponent<UIScrollView>();
		uiCenterOnChildScript = bagPanelTransform.GetComponent<UICenterOnChild>();
		
		_arrowBack = transform.Find("Container/ArrowBack").GetComponent<UIButton>();
		_arrowForward = transform.Find("Container/ArrowForward").GetComponent<UIButton>();
		_title = transform.Find("Container/Title/Label").GetComponent<UILabel>();
		
		
		_legend.gameObject.SetActive(false);
		
		_bagsFromPool = new List<GameObject>();
		
		// Removes any TweenPosition already on the panel; SlideInCoroutine and SlideOut start
		// their own with TweenPosition.Begin.
		Destroy (GetComponent<TweenPosition>());
	}
	
	void Start() {
		// Each handler added here is removed in OnDestroy, so the static PlayerData event stops
		// calling this panel once it is gone.
		PlayerData.ScoresUpdatedEvent += StandingsLoaded;
		uiDraggablePanel.onDragFinished += PageDragFinished;
		uiCenterOnChildScript.onFinished += PageCenteringFinished;
		
		UIEventListener.Get(_legendButton).onPress += ShowLegend;
		UIEventListener.Get(_legendButton).onClick += ShowLegendClick;
		
		EventDelegate.Add (_arrowBack.onClick, NavigatePagesBack);
		EventDelegate.Add (_arrowForward.onClick, NavigatePagesForward);
	}
	
	void OnDestroy() {
		PlayerData.ScoresUpdatedEvent -= StandingsLoaded;
		uiDraggablePanel.onDragFinished -= PageDragFinished;
		uiCenterOnChildScript.onFinished -= PageCenteringFinished;
		
		UIEventListener.Get(_legendButton).onPress -= ShowLegend;
		UIEventListener.Get(_legendButton).onClick -= ShowLegendClick;
		
		EventDelegate.Remove (_arrowBack.onClick, NavigatePagesBack);
		EventDelegate.Remove (_arrowForward.onClick, NavigatePagesForward);
	}

	// Initialize from script
	private void InitView(World aWorld) {
		// Rebuilds the view for aWorld from scratch; the order matters because glint choices look
		// up tiles made earlier in the loop, and the final MoveToPage needs every page in
		// bagPanels.
		currentWorld = aWorld;
		
		_title.text = aWorld.Title;
		
		_glintBag = null;
		
		// Old paging icons are unhooked and destroyed before bagPanels is overwritten below;
		// otherwise the references would be lost while the icons kept their click handler.
		if (bagPanels != null) {
			foreach(PanelIconCombo panel in bagPanels) {
				// A single-page world has no paging icons.
				if (panel.pagingIconActive == null) continue;
				EventDelegate.Remove(panel.pagingIconActive.transform.GetComponent<UIButton>().onClick, PageMarkerClicked);
				Destroy(panel.pagingIconActive.gameObject);
			}
		}
		
		
        int firstIndex = aWorld.FirstLevelIndex;
        
        int count = aWorld.LastLevelIndex - firstIndex + 1;
        
        // Ceiling division: 30 levels gives (30 + 11) / 12 = 3 pages, 24 gives 2, and 1 gives 1.
        bagPanelCount = (count + LEVELS_PER_VIEW - 1) / LEVELS_PER_VIEW;
        
        bagPanels = new PanelIconCombo[bagPanelCount];
        
        
        // Dragging is enabled only when there is a second page to drag to.
        bagPanelTransform.GetComponent<UIScrollView>().enabled = bagPanelCount > 1;
        
        Level[] levels = new Level[count];
        for (int i = 0; i < count; i++) {
			levels[i] = LevelData.Instance.GetLevelByIndex(firstIndex + i);
		}
        
        levelTiles = new Dictionary<int,LevelTile>();
        
        int currentBagPanel = 0;
        PanelIconCombo panelIconCombo = null;
        int currentBagPanelChildCount = 0;
        
        BBMisc.DestroyAndInactivateChildren(bagPanelTransform);
        
		// create parent panels
		
		for (int index=0; index<count; index++) {
			
			Level level = levels[index];
			
			// Check if we need to glint the next level because this one is beaten, but the next is still locked
			if (PlayerData.Instance.IsLocked(level.ID) && index > 0 && !PlayerData.Instance.IsLocked(levels[index-1].ID)) {
				// Frontier rule: a locked level that follows an unlocked one makes the previous
				// tile glint; that tile exists because it was added one iteration earlier. Each
				// such pair overwrites the choice, so the last one counts. Example: index 13
				// locked and 12 unlocked gives page floor(12 / 12) = 1.
				_glintBag = levelTiles[firstIndex+index-1];
				_currentPage = (int)Mathf.FloorToInt(((float)(index-1)) / ((float)LEVELS_PER_VIEW));
				Debug.Log("Glinting set on "+index+" because next level is locked");
			}
			
			
			// A new page starts before the first tile and after every twelfth, so zero-based tile
			// 12 opens page 1.
			if (panelIconCombo == null || currentBagPanelChildCount >= LEVELS_PER_VIEW) {
				//create a parent panel to hold the bags
				
				float panelDistance = 1170.0f;
				
				GameObject panelClipPoint = (GameObject)Instantiate(bagPanelClipPointPrefab);
				panelClipPoint.name = "BagPanelClipPoint "+currentBagPanel;
				panelClipPoint.transform.parent = bagPanelTransform;
				// Pages sit 1170 units apart along x, so page 2 is at x = 2340 inside the bag
				// panel.
				panelClipPoint.transform.localPosition = new Vector3(currentBagPanel * panelDistance, 0, 0);
				panelClipPoint.transform.localScale = bagPanelClipPointPrefab.transform.localScale;
				panelClipPoint.transform.Find("DragBG").GetComponent<UIDragScrollView>().scrollView = uiDraggablePanel;
				
				PagingIconScript pagingIconScript = null;
				if (bagPanelCount > 1) {
					GameObject pagingIcon = (GameObject)Instantiate (pagingIconPrefab);
					pagingIcon.name = "PagingIcon "+currentBagPanel;
					pagingIcon.transform.parent = pagingTransform;
					// Icons are 115 units apart and centred on the paging root: with 3 pages they
					// land at -115, 0 and 115.
					pagingIcon.transform.localPosition = new Vector3(-(bagPanelCount-1) * 115.0f/2.0f + currentBagPanel * 115.0f, 0, 0);
					pagingIcon.transform.localScale = pagingIconPrefab.transform.localScale;
					pagingIconScript = pagingIcon.GetComponent<PagingIconScript>();
					pagingIconScript.Init(currentBagPanel);
					
					EventDelegate.Add (pagingIcon.GetComponent<UIButton>().onClick, PageMarkerClicked);
				}
				
				
				// On a single-page world the paging icon is null; updateCurrentPageMarkers never
				// reads it because it returns early when there is one page.
				panelIconCombo = new PanelIconCombo(panelClipPoint, pagingIconScript);
				
				bagPanels[currentBagPanel] = panelIconCombo;
				currentBagPanel++;
				
				currentBagPanelChildCount = 0;
			}
			
			GameObject menuButtonObject = Singleton<PrefabPool>.Instance.GetFromPoolAndParent("LevelTile",panelIconCombo.uiGrid.gameObject);
			_bagsFromPool.Add(menuButtonObject);
			
			menuButtonObject.GetComponent<UIDragScrollView>().scrollView = uiDraggablePanel;
			
			LevelTile levelTileScript = menuButtonObject.GetComponent<LevelTile>();
			// The tile is stored before the null check, so a null level still owns a key, as an
			// inactive tile.
			levelTiles[firstIndex + index] = levelTileScript;
			
			currentBagPanelChildCount++;
			
			if (level != null) {
				
				// Zero-padded to four digits, so 7 becomes 0007 and 42 becomes 0042, and the names
				// sort in numeric order as strings up to 9999.
				string levelIndexString = level.Index.ToString();
				if (level.Index < 10) {
					levelIndexString = "000"+levelIndexString;
				} else if (level.Index < 100) {
					levelIndexString = "00"+levelIndexString;
				} else if (level.Index < 1000) {
					levelIndexString = "0"+levelIndexString;
				}
				
				menuButtonObject.name = "Bag " + levelIndexString;
				levelTileScript.gameObject.SetActive(true);
				levelTileScript.InitButton(level, PlayerData.Instance.IsLocked(level.ID), PlayerData.Instance.GetStars(level.ID), aWorld.StarsGained);
			} else {
				menuButtonObject.name = "Bag (null)";
				levelTileScript.gameObject.SetActive(false);
			}
		}
        
        // Came-from rule: when a level index was recorded, its tile glints, unless the frontier
        // rule already chose a tile that has no stars yet.
        if (LevelData.Instance.LevelSelectionLoadedFromIndex > 0) {
			if (_glintBag == null || PlayerData.Instance.GetStarCount(_glintBag.Level.ID) > 0) {
				_glintBag = levelTiles[LevelData.Instance.LevelSelectionLoadedFromIndex];
				// The page counts by the index within the world, as the frontier rule above does.
				_currentPage = (int)Mathf.FloorToInt(((float)(LevelData.Instance.LevelSelectionLoadedFromIndex - firstIndex) / (float)LEVELS_PER_VIEW));
				Debug.Log("Glinting set on "+LevelData.Instance.LevelSelectionLoadedFromIndex+" because we came from it");
			}
		}
		
		// find worst bag by stars if none glints yet
		
		if (_glintBag == null && UserInfoCache.Instance.Count == 1) {
			int leastStars = 3;
			int leastIndex = -1;
			// The loop reads the shown world's own levels; leastIndex is the index within the world.
			for (int i=0; i<count; i++) {
				Debug.Log("i:"+i+", name:"+levels[i].SceneName+", stars:"+PlayerData.Instance.GetStarCount(levels[i].ID)+", least so far:"+leastStars);
				if (PlayerData.Instance.GetStarCount(levels[i].ID) < leastStars) {
					Debug.Log("New minimum for index "+i);
					leastStars = PlayerData.Instance.GetStarCount(levels[i].ID);
					leastIndex = i;
				}
			}
			
			// leastIndex stays -1 when every level has three stars, and then nothing glints here;
			// SetStandings may still choose a tile.
			if (leastIndex > -1) {
				_glintBag = levelTiles[firstIndex+leastIndex];
				_currentPage = (int)Mathf.FloorToInt(((float)leastIndex / (float)LEVELS_PER_VIEW));
				Debug.Log("Glinting set on "+leastIndex+" because user has least stars on it.");
			}
		}
		
        // Lays out each page's tiles after all of them have been parented.
        foreach(PanelIconCombo panel in bagPanels) {
			panel.uiGrid.Reposition();
		}
		
		
		// The spring is made strong for this one centring so the panel lands on the chosen page
		// almost at once; the usual strength is then restored for user paging.
		float oldSpringStrength = uiCenterOnChildScript.springStrength;
        uiCenterOnChildScript.springStrength = 1000;
        
        Debug.Log ("Center on page:" + _currentPage);

        MoveToPage(_currentPage);
        
		uiCenterOnChildScript.springStrength = oldSpringStrength;
		
		// Standings run last, so they can see whether an earlier rule has already chosen a glint
		// tile.
		SetStandings();
	}
	
	public void OnSwipe(SwipeGesture gesture) {
		FingerGestures.SwipeDirection direction = gesture.Direction;
		
		UIPanel panel = bagPanelTransform.gameObject.GetComponent<UIPanel>();
		
		// Swipes change page only when they start inside the bag panel's screen rectangle.
		// Left-leaning swipes go forward, right-leaning ones go back, and vertical ones do
		// nothing.
		if (isWithinWidget(gesture.StartPosition,panel.worldCorners)) {
			if (direction == FingerGestures.SwipeDirection.Left || direction == FingerGestures.SwipeDirection.LowerLeftDiagonal || direction == FingerGestures.SwipeDirection.UpperLeftDiagonal) {
				NavigatePagesForward();
			} else if (direction == FingerGestures.SwipeDirection.Right || direction == FingerGestures.SwipeDirection.LowerRightDiagonal || direction == FingerGestures.SwipeDirection.UpperRightDiagonal) {
				NavigatePagesBack();
			}
		}
	}
	
	
	private bool isWithinWidget (Vector2 aHit, Vector3[] aCorners, bool aPrint = false) {
		
		// Corners 0 and 2 of the widget's world corners are bottom-left and top-right; both are
		// projected to screen space so they can be compared with the screen-space hit.
		Vector3 bottomLeft = UICamera.currentCamera.WorldToScreenPoint(aCorners[0]);
		Vector3 topRight   = UICamera.currentCamera.WorldToScreenPoint(aCorners[2]);
		
		if (aPrint) {
			Debug.Log ("aHit.y >= bottomLeft.y ==> " + aHit.y + " >= " + bottomLeft.y);
			Debug.Log ("aHit.x >= bottomLeft.x ==> " + aHit.x + " >= " + bottomLeft.x);
			Debug.Log ("aHit.y <= topRight.y   ==> " + aHit.y + " <= " + topRight.y);
			Debug.Log ("aHit.x <= topRight.x   ==> " + aHit.x + " <= " + topRight.x);
		}
		
		if (aHit.y >= bottomLeft.y &&
		    aHit.x >= bottomLeft.x &&
		    aHit.y <= topRight.y &&
		    aHit.x <= topRight.x) {
		    
		    return true;
		}
		
		return false;
	}
	
	public void RefreshData() {
		UnityLayer.GetLevelScores();
	}
	
	private void ShowLegend (GameObject gameObject, bool isDown) {
		// Holding the button shows the legend as a non-dialog and releasing it hides it again,
		// unless a click has since opened it as a dialog.
		if (isDown) {
			MasterAudio.PlaySound(Sounds.GUISounds.Select);
			
			_legend.gameObject.SetActive(true);
			
			_legend.Open(false);
			
		} else if(!_legend.IsDialog()) {
			_legend.Close();
		}
	}
	
	private void ShowLegendClick (GameObject gameObject) {
		// A click opens the legend as a dialog, or closes it when it is already open as one; an
		// open non-dialog legend is left alone.
		if (!_legend.IsAlreadyOpen()) {
			_legend.gameObject.SetActive(true);
			_legend.Open(true);
		} else if (_legend.IsAlreadyOpen() && _legend.IsDialog()) {
			MasterAudio.PlaySound(Sounds.GUISounds.Select);
			_legend.Close();
		}
	}
	
	private void NavigatePagesBack() {
		// The arrows stop at the ends: there is no page before 0 and none past bagPanelCount - 1.
		if (_currentPage == 0) {
			return;
		}
		MoveToPage(_currentPage-1);
	}
	
	
	private void NavigatePagesForward() {
		if (_currentPage >= bagPanelCount - 1) {
			return;
		}
		MoveToPage(_currentPage+1);
	}
	
	private void PageMarkerClicked() {
		// Each paging icon received its page number in Init, and UIButton.current is the icon that
		// fired.
		MoveToPage(UIButton.current.GetComponent<PagingIconScript>().Index);
	}
	
	private void MoveToPage(int aIndex) {
		Debug.Log ("Move to Page");
		MasterAudio.PlaySound(Sounds.GUISounds.Select);
		// Centres the page's clip point and then refreshes the markers; the drag and centring
		// callbacks refresh them again when movement ends.
		uiCenterOnChildScript.CenterOn(bagPanels[aIndex].bagPanelClipPoint.transform);
		
		updateCurrentPageMarkers();
	}
	
	
	private void PageDragFinished() {
		updateCurrentPageMarkers();
	}
	
	private void PageCenteringFinished() {
		updateCurrentPageMarkers();
	}
	
	private void updateCurrentPageMarkers() {
		// There is nothing to mark on a single page, which has no icons.
		if (bagPanelCount <= 1) {
			return;
		}
		
		// Maps the centred clip point back to its page; if it matches none, the markers and
		// _currentPage stay as they were.
		GameObject centeredObject = uiCenterOnChildScript.centeredObject;
		for(int index=0; index<bagPanelCount; index++) {
			if (centeredObject == bagPanels[index].bagPanelClipPoint) {
				updateCurrentPageMarkers(index);
				return;
			}
		}
	}
	
	private void updateCurrentPageMarkers(int currentPage) {
		if (bagPanelCount <= 1) {
			return;
		}
		
		for(int index=0; index<bagPanelCount; index++) {
			bagPanels[index].pagingIconActive.MakeActive(currentPage == index);
		}
		
		// The back arrow shows only after page 0 and the forward arrow only before the last page;
		// each arrow's alpha tween restarts.
		_arrowBack.gameObject.SetActive(currentPage > 0);
        _arrowForward.gameObject.SetActive(currentPage < bagPanelCount-1);
		
		_arrowBack.GetComponent<UISprite>().alpha = 255;
		_arrowForward.GetComponent<UISprite>().alpha = 255;
		
		_arrowBack.GetComponent<TweenAlpha>().ResetToBeginning();
		_arrowForward.GetComponent<TweenAlpha>().ResetToBeginning();
		
		// Page changes made by the user reach _currentPage only here, and the arrow handlers read
		// it.
		_currentPage = currentPage;
	}
	
	private void StandingsLoaded() {
		SetStandings();
	}
	
	private void SetStandings() {
		
		// Worst standing: a -1 wins outright and freezes the choice; otherwise the highest number
		// wins, so standings 2, 5, 3 pick the 5. Because the start value is 1, a world where every
		// standing is 1 picks nothing.
		int worstStanding = 1;
		int worstIndex = -1;
		
		Debug.Log ("===Standings loaded===");
		
		for(int levelIndex=currentWorld.FirstLevelIndex; levelIndex<=currentWorld.LastLevelIndex; levelIndex++) {
			Level level = LevelData.Instance.GetLevelByIndex(levelIndex);
			int standing = PlayerData.Instance.GetLevelStandingForUser(level.ID, PlayerData.OwnUser);
			
			if (standing == -1 && worstStanding != -1) {
				worstStanding = standing;
				worstIndex = levelIndex;
			}
			
			if (worstStanding != -1 && standing > worstStanding) {
				worstStanding = standing;
				worstIndex = levelIndex;
			}
			
			// Only unlocked tiles receive a standing.
			if (!PlayerData.Instance.IsLocked(level.ID)) {
				levelTiles[levelIndex].SetStanding(standing);
			}
		}
		
		// The standing rule glints only when no earlier rule did; the page is measured from the
		// world's first index, as in InitView.
		if (_glintBag == null && worstIndex > -1) {
			_glintBag = levelTiles[worstIndex];
			Debug.Log("Glinting set on "+worstIndex+" because user has worst position on it");
			_currentPage = (int)Mathf.FloorToInt(((float)(worstIndex - currentWorld.FirstLevelIndex) / (float)LEVELS_PER_VIEW));
			
			float oldSpringStrength = uiCenterOnChildScript.springStrength;
        	uiCenterOnChildScript.springStrength = 1000;
        
	        Debug.Log ("Center on page:" + _currentPage);

    	    MoveToPage(_currentPage);
        
			uiCenterOnChildScript.springStrength = oldSpringStrength;
		}
		
		rankingSidebar.SetStandings(currentWorld, false);
	}
	
	private void StandingsLoadingFailed(int aCode, string aMessage) {
		Debug.LogWarning("LevelSelection.StandingsLoadingFailed! aMessage: "+aMessage+", aCode:"+aCode);
	}
	
	private Vector3[] copyVectorArray(Vector3[] original) {
		Vector3[] copy = new Vector3[original.Length];
		for (int i=0; i<original.Length; i++) {
			copy[i] = new Vector3(original[i].x,original[i].y,original[i].z);
		}
		return copy;
	}
	
	public void SlideIn(World aWorld, bool aInstant = false) {
		InitView(aWorld);
		if (aInstant) {
			transform.localPosition = _visiblePanelPosition;
			StartCoroutine(PostInit());
		} else {
			StartCoroutine(SlideInCoroutine(aWorld));
		}
	}
	
	public IEnumerator PostInit() {
		// Runs once the current frame has ended; it then glints the chosen tile, requests scores
		// and may open the legend.
		yield return new WaitForEndOfFrame();
		
		if(_glintBag) {
				_glintBag.Glint();
		}
		RefreshData();
		
		// With more than one cached user, the legend opens on its own as a dialog at most three
		// times; the count is kept in PlayerPrefs, so counts 0, 1 and 2 open it and the fourth
		// visit does not.
		if (UserInfoCache.Instance.Count > 1) {
			string showCountKey = "RankingLegendShowCount";
			int showCount = 0;
			if (PlayerPrefs.HasKey(showCountKey)) {
				showCount = PlayerPrefs.GetInt(showCountKey);
			}
			
			if (showCount < 3) {
				_legend.gameObject.SetActive(true);
				_legend.Open(true);
				
				PlayerPrefs.SetInt(showCountKey, showCount + 1);
				PlayerPrefs.Save();
			}
		}
	}
	
	private IEnumerator SlideInCoroutine(World aWorld) {
		
		// Waits two frames, then places the panel at the hidden position, tilted and at 3.5 times
		// scale, and tweens all three to their resting values over half a second with ease-out.
		yield return 0;
		yield return 0;
		
		transform.localEulerAngles = _levelRotation;
		transform.localPosition = _hiddenPanelPosition;
		transform.localEulerAngles = _startingRotation;
		transform.localScale = new Vector3(3.5f, 3.5f, 1f);
		
		float moveInTime = 0.5f;
		
		TweenPosition tp = TweenPosition.Begin(gameObject, moveInTime, _visiblePanelPosition);
		tp.method = UITweener.Method.EaseOut;
		
		Quaternion rot = Quaternion.FromToRotation(_startingRotation, _levelRotation);
		TweenRotation tr = TweenRotation.Begin(gameObject, moveInTime, rot);
		tr.method = UITweener.Method.EaseOut;
		
		// PostInit starts when the rotation tween ends; the last argument makes the delegate fire
		// only once.
		EventDelegate.Add(tr.onFinished, delegate() 
		{ 
			StartCoroutine(PostInit());

		}, true);
		
		TweenScale ts = TweenScale.Begin(gameObject, moveInTime, new Vector3(1f,1f,1f));
		ts.method = UITweener.Method.EaseOut;
		
	}
	
	public void SlideOut() {
		transform.localPosition = _visiblePanelPosition;
		
		// The slide-out takes 0.6 s with ease-in, and the tiles go back to the pool only after it
		// finishes, so they stay visible while the panel leaves.
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.6f, _hiddenPanelPosition);
		tp.method = UITweener.Method.EaseIn;
		
		EventDelegate.Add(tp.onFinished, delegate() 
		{ 
			ReleaseEverythingToPool();
			
		}, true);
	}
	
	public void ReleaseEverythingToPool() {
		
												
		// Glinting is stopped before release so a reused tile does not come back still glowing and
		// bouncing.
		foreach (GameObject menuButtonObject in _bagsFromPool) {
			menuButtonObject.GetComponent<LevelTile>().StopGlinting();
			Singleton<PrefabPool>.Instance.ReleaseToPool("LevelTile",menuButtonObject);
		}
		_bagsFromPool.Clear();
	}
}
