/*
 * Runs one bubble-shooter level. Update steps a shooter state machine: None handles aiming and
 * guide dots, a release plots a path, Shoot tweens the bubble along it, and landing sets Park.
 * CoParking then settles the turn in a fixed order: pop clouds and matches, chain special bubbles
 * wave by wave, handle spikes, morph and ghost toggles, drop unlinked bubbles, score combos,
 * reposition the board, and test for clear or fail. Steps report when their animations end through
 * float callbacks, and the caller keeps the largest value. The grid stores bubbles by cell; this
 * class keeps the shooter pair, move counters, per-turn ScoreInfo and a recent-colour window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio.Diagnostics;

public class PuzzleCtrl : MonoBehaviour {
	/// <summary>
	/// Fired at the end of CoBoardPosition, once the board has settled, with the number of moves
	/// used so far.
	/// </summary>
	public System.Action<int> onMoveCount ;//이동카운트 올려줌//
	/// <summary>
	/// Fired from CoParking after a move is spent and from AddMove after moves are added.
	/// </summary>
	public System.Action<int> onRemainCount ;//남은 이동 카운트//
	/// <summary>
	/// Fired once per bonus bubble in CoClearAnimation, counting down until it reaches 0.
	/// </summary>
	public System.Action<int> onClearRemainCount ;//클리어 시 남은 이동 카운트
	/// <summary>
	/// CoParking invokes this once IsClear passes and before the clear animation. onPuzzleClear
	/// follows after the animation plus a one second wait.
	/// </summary>
	public System.Action onPuzzleClearStart;//퍼즐 클리어 동작 시작

	public System.Action<ScoreInfo> onPuzzleClear ;//퍼즐 클리어//
	/// <summary>
	/// Receives an item name and whether it came from a combo bonus. Shoot passes the bubble type
	/// name, and MouseTouch passes SuperGuide the first time the full guide is used in a level.
	/// </summary>
	public System.Action<string,bool> onUseItem ;
	/// <summary>
	/// Raised from CoParking when a turn ends without a clear and no moves remain.
	/// </summary>
	public System.Action onPuzzleFail ;
	/// <summary>
	/// Raised from CoBoardPosition only during the opening slide-in, half a second before the slide
	/// ends when the slide takes longer than a second.
	/// </summary>
	public System.Action onPuzzleReady ;

	/// <summary>
	/// Raised after each settled turn and after the super guide is first used, so item UI can
	/// refresh.
	/// </summary>
	public System.Action onItemReset ;


	public Camera viewCamera = null ;
	public BubbleGrid grid = null ;//그리드 정보 및 브릿지 생성 및 관리//

	public GameObject shooterBoard ;
	public GameObject dropPosition ;

	/// <summary>
	/// Guide dot objects. The active flag of directions[0] is read throughout as the sign that the
	/// aim guide is showing.
	/// </summary>
	public List<GameObject> directions = null ;//방향 표시//
	public TMPro.TextMeshPro scoreText = null ;//스코어 표시//
	public GameObject shooterObj = null ;
	public BubbleProgress scoreProgress ;
	public ComboProgress comboProgress ;
	public BubbleMission missionCtrl = null ;
	public ChangeShine changeShine = null ;
	/// <summary>
	/// Anchor objects. The current shooter sits at currentPosition and the next at nextPosition;
	/// promotions and swaps travel a curve through changePathPosition. Rescued babies fly to
	/// babyPosition.
	/// </summary>
	public GameObject currentPosition ;
	public GameObject nextPosition ;
	public GameObject changePathPosition ;
	public GameObject babyPosition ;

	public Spine.Unity.SkeletonAnimation bunnyAnimator;

	//벽과 버블과 충돌 체크에 사용
	private float minX = -5 ;
	/// <summary>
	/// Inner x limits used as walls by path tracing, guide dots and drop landings. InitInfo
	/// replaces these defaults for each level.
	/// </summary>
	private float maxX = 5 ;

	//버블 슛 타이밍에만 사용.//
	public ShooterState shooterState = ShooterState.None ;
	/// <summary>
	/// Wall bounces counted by SetDestPosition. Past 20 bounces the trace is cut off and the bubble
	/// parks where the path has reached.
	/// </summary>
	private int reflectCount = 0 ;
	/// <summary>
	/// Unit aim vector kept by SetShooterDirection. It is replaced only for upward aims, so a
	/// downward touch keeps the last valid aim.
	/// </summary>
	private Vector3 shooterDirection = Vector3.zero ;
	//------------------------//
	private float offset = 0 ;
	/// <summary>
	/// World points spaced half a row apart along the traced flight. Shoot uses them as the tween
	/// path and uses their count to set its duration.
	/// </summary>
	List<Vector3> movePaths = new List<Vector3>() ;
	/// <summary>
	/// Direction at each path point, trimmed in step with movePaths.
	/// </summary>
	List<Vector3> moveDirections = new List<Vector3>() ;

	/// <summary>
	/// shooter is the bubble at currentPosition and nextShooter waits at nextPosition. moveShooter
	/// is the bubble fired last, which CoParking and its helpers treat as the bubble that just
	/// landed.
	/// </summary>
	private BubbleHandler shooter ;
	private BubbleHandler nextShooter ;
	private BubbleHandler moveShooter ;
	/// <summary>
	/// Non-None while a promote or swap tween runs. Update ignores input until the tween's
	/// OnComplete sets it back to None.
	/// </summary>
	private BallChangeState ballChangeState ;

	private Data.Level currentLevel ;//현재 레벨 정보

	//결과 보냄//
	private ScoreInfo scoreInfo = new ScoreInfo();

	//매치 취소 체크//
	private ParkingStateInfo parkingStateInfo = new ParkingStateInfo();

	//클리어 관련//
	List<BubbleHandler> clearBubbles = new List<BubbleHandler>();

	//공격버블 설정을 위한 색지정//
	List<int> colorList = new List<int>();

	/// <summary>
	/// isFullGuide turns on the super guide, which removes the bounce limit on the dots and uses
	/// the super sprites. useFullGuide makes sure the item is reported only once per level.
	/// </summary>
	public bool isFullGuide = false ;
	public bool useFullGuide = false ;

	public int tryCount = 0 ;
    /// <summary>
    /// Combo features start at level number minComboLevel - 1, which is 20 with the default. They
    /// are the bonus special shooter at combo 5, the fail_combo animation and the gauge flag.
    /// </summary>
    [HideInInspector]
    public int minComboLevel = 21 ;

	//방향표시 방향 변경을 위한 스프라이트.//
	private string[] normalSpriteNames = { "dots_guide-red", "dots_guide-green", "dots_guide-blue", "dots_guide-yellow", "dots_guide-violet", "dots_guide-orange" };
	/// <summary>
	/// Indexed by a Normal shooter's colour value when the super guide is on. normalSpriteNames is
	/// the plain counterpart.
	/// </summary>
	private string[] superGuideSpriteNames = { "dots_guide_superguide-red", "dots_guide_superguide-green", "dots_guide_superguide-blue", "dots_guide_superguide-yellow", "dots_guide_superguide-violet", "dots_guide_superguide-orange" };
	//무지개 버블//
	private string[] rainbowSpriteNames = {"dots_guide-red","dots_guide-orange","dots_guide-yellow","dots_guide-green","dots_guide-blue","dots_guide-violet" };
	/// <summary>
	/// Rainbow shooters take their dot colours from these lists in order, offset by directionCount.
	/// </summary>
	private string[] superGuideRainbowSpriteNames = { "dots_guide_superguide-red","dots_guide_superguide-orange", "dots_guide_superguide-yellow", "dots_guide_superguide-green", "dots_guide_superguide-blue", "dots_guide_superguide-violet" };

	/// <summary>
	/// Moves left. It drops by one when a bubble parks, rises by 10 through AddMove, and is paid
	/// out as bonus bubbles on a clear.
	/// </summary>
	private int remainCount = 0 ;
	/// <summary>
	/// Moves made this level. The wolf uses it as its turn counter.
	/// </summary>
	private int moveCount = 0 ;

	//연속된 슈터 생성 개수//
	private int shooterBubbleCreateCount = 0 ;

	//방향 표시 관련//
	private int directionCount = 0 ;
	/// <summary>
	/// The directionCount the dot sprites were last painted for. Setting it to -1 forces a repaint
	/// when the guide first appears.
	/// </summary>
	private int prevDirectionCount = 0 ;

	public int MoveCount
	{
		get
		{	
			return moveCount ;
		}
	}

	public int RemainCount
	{
		get
		{
			return remainCount ;
		}
	}

	/// <summary>
	/// Chains the bunny's animations through OnCompleteBunnyAnimator for the life of this
	/// component.
	/// </summary>
	void Start () {
		bunnyAnimator.state.Complete += OnCompleteBunnyAnimator;
	}
		
	/// <summary>
	/// Input and turn resolution stop once the board is empty, while a curtain covers the scene, or
	/// while shooters are being swapped.
	/// </summary>
	void Update() {
		if( grid.GetRemainCount() <= 0 )
			return ;

		if( Scene.IsCurtain() )
			return ;
		
		if( ballChangeState != BallChangeState.None )
			return;

		if( shooterState == ShooterState.None ) {
			this.MouseTouch();
			this.SetShine();
		}
		else if( shooterState == ShooterState.Move ) {
			// Shoot starts the flight tween and sets Fly at once, so this branch runs for a single
			// frame.
			this.Shoot();
		}
		else if( shooterState == ShooterState.Park ) {
			// The state is cleared before CoParking starts, so a second coroutine is not launched
			// on the next frame.
			shooterState = ShooterState.None ;
			StartCoroutine( this.CoParking() );
		}
	}

	private IEnumerator CoParking() {
		// The move is spent before shooters are generated, because GenerateShooter hides the pair
		// based on remainCount.
		remainCount -- ;
		moveCount ++ ;
		onRemainCount( this.remainCount ) ;

		//그리드에 넣고 다음 슈터 설정//
		this.GenerateShooter() ;


		// Per-turn totals are cleared before any step below adds pop or drop score.
		InitComboScore();

		// Marking comes before any popping. BounceBubbles and the Set*State calls only read the
		// neighbours of the landed cell and record states, and the coroutines below act on those
		// states.
		this.BounceBubbles() ;
		this.SetMatchState();
		this.SetCarrotState();
		this.SetCloudState();



        // returnPopTime keeps the latest animation end time reported by the steps below. For
        // example, cloud pops reporting 0.5 and matches reporting 0.7 leave 0.7.
        float returnPopTime = 0 ; 
		yield return StartCoroutine( CoCloudBubble(0, delegate(float _returnPopTime){
            returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
        } ) );
		yield return StartCoroutine( CoMatchBubble(delegate(float _returnPopTime){
            returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
        } ) );

		// The first wave is the landed bubble, if it is special, plus any special neighbours. Each
		// pass waits for the previous pops, marks the wave's targets, and gets back the specials
		// hit by this wave as the next wave.
		List<BubbleHandler> specialBubbles = GetSpecialBubbles();

		while( specialBubbles.Count > 0 ) {
			yield return new WaitForSeconds( returnPopTime );

			specialBubbles = SetSpecialState( specialBubbles );

			yield return StartCoroutine( CoSpecialBubble() );

			yield return StartCoroutine( CoSpecialMatchBubble(delegate(float _returnPopTime){
                returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
            } ) );

		}

		// A landed bubble whose state is still None and that touches a spike is destroyed. Later
		// steps then wait half a second.
		if( this.IsSpikeBubble() ) {
			yield return StartCoroutine(CoSpikeBubble());
			returnPopTime = 0.5f ;
		}
        
		this.SetRemainGhost();


		yield return StartCoroutine(CoSetChangeBubble( delegate(float _returnPopTime){
            returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
        }));
		// Ghost toggles start at the current returnPopTime, so they begin after the earlier pops.
		yield return StartCoroutine(CoSetGhostBubble( returnPopTime , delegate(float _returnPopTime){
            returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
        }));
        
		// Bubbles returned by grid.GetUnLinkCloud are marked Cloud. They pop in a second cloud
		// pass that starts at returnPopTime.
		this.SetRemainCloudState() ;

		yield return StartCoroutine( CoCloudBubble(returnPopTime, delegate(float _returnPopTime){
            returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime ; 
        } ) );



		// Combo bookkeeping must follow every pop, so that popScore covers clouds, matches and
		// specials.
		this.SetPopCombo();


		// This runs after SetPopCombo, so a combo that has just reached 5 turns the current
		// shooter into a special.
		this.CheckComboShooter();
        
        if( null != onItemReset )
            onItemReset();


		comboProgress.SetGauge( scoreInfo.popCombo , shooter.bubbleInfo , currentLevel.levelNumber >= minComboLevel -1 );

		// The combo popup runs alongside the drop step and appears after the pop animations end.
		if( this.scoreInfo.popScore > 0 && this.scoreInfo.popCombo > 0 ) {
			StartCoroutine( CoPopComboAnimation(returnPopTime) );
		}
       
		// Unlinked bubbles are looked up only after every pop of this turn has freed its cell.
		this.SetDropState();
        float returnDropTime = 0 ;
        yield return StartCoroutine( CoDropBubble(delegate(float _returnDropTime){
           returnDropTime = _returnDropTime ;
        }) ) ;
        
        
		// The drop combo is read after the drops, so dropScore holds this turn's total.
		this.SetDropCombo();
		if( this.scoreInfo.dropScore > 0 && this.scoreInfo.dropCombo >= 0 )  {
			StartCoroutine( CoDropComboAnimation(returnDropTime) );
		}

		// Waits for whichever finished later, pops or drops, before the board moves.
		yield return new WaitForSeconds( returnPopTime > returnDropTime ? returnPopTime : returnDropTime );

		// Six is the top combo. After it has been scored the counter restarts at 0, so the next
		// popping turn makes it 1.
		if( scoreInfo.popCombo == 6 )
			scoreInfo.popCombo = 0 ;
        
        // Shooter colours are checked again after the board settles; Normal colours no longer on
        // the board are replaced.
        this.CheckRemainShooter();
        
        yield return StartCoroutine( CoBoardPosition(false) );
        

        // Progress is saved and achievement counts are reported once per turn, before clear or
        // fail is decided.
        DataContainer<Data.Root>.Data.userdata.SaveContext();

        AchievementReporter.UseItemCount() ;
        AchievementReporter.BubblePopCount() ;
        
		// On a clear the mission and gauge are closed out and the bonus sweep runs. onPuzzleClear
		// then receives the final ScoreInfo a second later.
		if( IsClear() ) {
			missionCtrl.Clear();

			onPuzzleClearStart() ;

			comboProgress.ClearGauge();


			yield return StartCoroutine( CoClearAnimation() );

			yield return new WaitForSeconds(1);

			onPuzzleClear( scoreInfo ) ;

		}
		else {
			// Running out of moves reports failure, but the rest of this branch still runs
			// afterwards.
			if( remainCount <= 0 )
                onPuzzleFail() ;


			//늑대 출현 체크//
			if( currentLevel.clearCondition.isKillWolf && moveCount % currentLevel.clearCondition.wolfTurn == 0 ) {
                // With wolfTurn 3, the wolf adds bubbles after moves 3, 6, 9 and so on. The board
                // is then positioned again to fit them.
                yield return StartCoroutine( CoAttackWolf() );
				yield return StartCoroutine( CoBoardPosition(false) );
			}

            // Update takes no branch for Stay, so input stays off until shooterState is set back
            // to None.
            shooterState = ShooterState.Stay ;
        
            scoreProgress.SetProgress( this.scoreInfo ); 

		}
	}

	/// <summary>
	/// Only the first enabled condition is tested, in the order all-burst, baby, carrot, wolf.
	/// Carrots collected are the total minus those remaining: a total of 10, 4 remaining and a
	/// target of 5 gives 6 &gt;= 5, which is a clear.
	/// </summary>
	private bool IsClear() {
		if( currentLevel.clearCondition.isAllBurst ) {
			if( grid.GetRemainCount() <= 0 )
				return true ;
		}
		else if( currentLevel.clearCondition.isGetBaby ) {
			if( grid.GetRemainBabyCount() <= 0 )
				return true ;
		}
		else if( currentLevel.clearCondition.isGetCarrot ) {
			if( currentLevel.clearCondition.carrotTotalCount - grid.GetRemainCarrotCount() >= currentLevel.clearCondition.getCarrotCount )
				return true ;
		}
		else if( currentLevel.clearCondition.isKillWolf ) {
			if( grid.GetRemainWolfCount() <= 0 ) 
				return true ;
		}

		return false ;
	}


	//데이터 로드 및 세팅//
	public void LoadLevel( Data.Level _level ) {
		Debugger.Assert(_level != null, "PuzzleCtrl _level != null");
		currentLevel = _level ;

		// Every per-level field is reset, so a level can be loaded again into the same controller.
		this.InitInfo();
	}



	/* ============= 지역 함수 ============= */
	//레벨 로드시 처리 정보//
	private void InitInfo() {
		// The bunny restarts in its looping idle animation.
		this.bunnyAnimator.loop = true ;
		this.bunnyAnimator.AnimationName = "idle";


		scoreInfo = new ScoreInfo();
		// The custom format #,### prints nothing for zero, which is why zero is written
		// explicitly; 12345 shows as 12,345.
		scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}", scoreInfo.score);

		reflectCount = 0 ;
		moveCount = 0 ;
		tryCount = 0 ;
		shooterBubbleCreateCount = 0 ;
		
		// The move budget comes from the level's clear condition.
		remainCount = currentLevel.clearCondition.moveCount ;
        
		isFullGuide = false ;
		useFullGuide = false ;

		comboProgress.InitGauge() ;
		scoreProgress.Init( currentLevel.boardCondition.starScore ) ;
		missionCtrl.Init( this.currentLevel.clearCondition ) ;
		colorList.Clear() ;


		// The aim points straight up (90 degrees) until the player touches.
		this.SetShooterDirection( new Vector3(0, 1, 0) , new Vector3(0 , 0 , 0) );

		// The walls sit half a bubble inside a row that is width bubbles of size sizeX, centred on
		// 0. With width 11 and sizeX 1 they fall at -5 and 5.
		minX = -((Coordinate.sizeX * Coordinate.width ) / 2 - Coordinate.sizeX / 2) ;
		maxX = (Coordinate.sizeX * Coordinate.width ) / 2 - Coordinate.sizeX / 2 ;

		// The board must exist before GenerateShooter runs, because it draws its colours from
		// those left on the grid.
		this.GenerateBoard();
		this.InitShooter();
		this.GenerateShooter(true);

		// The grid is reset first; CoBoardPosition(true) then drops it 15 rows and slides it back
		// in.
		grid.transform.localPosition = Vector3.zero ;
		StartCoroutine( CoBoardPosition(true) );

		this.DirectionActive(false) ;

	}

	private void GenerateBoard() {
		// Leftover bonus bubbles from an earlier clear are removed before the grid is rebuilt from
		// the level's bubble list.
		InitClearBubbles();
		grid.Init();
		for( int i = 0 ; i < currentLevel.bubbles.Length ; i ++ ) {
			grid.Create( currentLevel.bubbles[i] , currentLevel.boardCondition.color );
		}
	}

	private void InitClearBubbles() {
		for( int i = 0 ; i < clearBubbles.Count ; i ++ ) { 
			// Bonus bubbles destroy their own objects when their animation ends. Unity's null
			// comparison skips the ones already gone.
			if( clearBubbles[i] != null )
				GameObject.Destroy( clearBubbles[i].gameObject );

		}
		clearBubbles.Clear();
	}

	//슈터 초기화//
	private void InitShooter() {
		// Used on level load, so a reload does not leave the previous pair on the shooter board.
		if( shooter != null ) {
			GameObject.Destroy( shooter.gameObject );
			shooter = null ;
		}

		if( nextShooter != null ) { 
			GameObject.Destroy( nextShooter.gameObject );
			nextShooter = null ;
		}
	}

	//슈터 버블 생성.//
	private void GenerateShooter( bool startGame = false ) {
		//슈터버블 생성 
		if( grid.GetRemainCount() <= 0 )
			return ;

		// Two lists of remaining colours are built. remainColor feeds a first-game shooter, and
		// remainColor2 feeds the new next shooter and may lose one colour below.
		List<int> remainColor = grid.GetRemainColor() ;
		List<int> remainColor2 = grid.GetRemainColor();

		// With no colours left on the board, the level's full palette is used instead.
		if( remainColor.Count <= 0 ) {
			for( int i = 0 ; i < currentLevel.boardCondition.color.Length ; i ++ ) {
				remainColor.Add( currentLevel.boardCondition.color[i] );
				remainColor2.Add(currentLevel.boardCondition.color[i]);
			}
		}

		// colorList holds the last 3 random colours under data set A, or the last 2 under B. When
		// these are all one colour and more than one colour remains, that colour is removed from
		// the next shooter's choices. This keeps random deals from repeating a colour a fourth (A)
		// or third (B) time in a row.
		if( Director.dataPostfix == "A" && colorList.Count == 3 && remainColor.Count > 1 && colorList[0] == colorList[1] && colorList[0] == colorList[2] ||
		   Director.dataPostfix == "B" && colorList.Count == 2 && remainColor.Count > 1 && colorList[0] == colorList[1] ) {

			int findIndex = remainColor2.FindIndex( delegate(int item){
				return item == colorList[0] ;
			});

			if( findIndex >= 0 )
				remainColor2.RemoveAt(findIndex);

		}


		// At game start the first shooter is made fresh. Otherwise the next shooter is promoted
		// along a 0.3 second curve through changePathPosition, with BallChangeState.Change holding
		// off input until it arrives.
		if( startGame )  {
			Data.Bubble newBubble = new Data.Bubble();
			// Scripted start colours are dealt in order through shooterBubbleCreateCount before
			// random picks begin. Scripted picks are not added to colorList.
			if( currentLevel.boardCondition.startColor != null && shooterBubbleCreateCount < currentLevel.boardCondition.startColor.Length )
				newBubble.c = currentLevel.boardCondition.startColor[shooterBubbleCreateCount ++ ];
			else {
				newBubble.c = remainColor[Random.Range(0 , remainColor.Count)] ;
				this.colorList.Add(newBubble.c);
				if(  (Director.dataPostfix == "A" && this.colorList.Count > 3 || Director.dataPostfix == "B" && this.colorList.Count > 2 ) )
					this.colorList.RemoveAt(0);
			}
				

			shooter = Widget.Create<BubbleHandler>() ;

			shooter.transform.parent = shooterBoard.transform ;
			shooter.transform.position = currentPosition.transform.position ;
			shooter.transform.localScale = Vector3.one * Coordinate.sizeX ;
			shooter.name = "shooter" ;
			shooter.SetData( newBubble , false ) ;
		} else {
			shooter = nextShooter ;
			ballChangeState = BallChangeState.Change ;
			Sequence shootSequence = new Sequence(new SequenceParms()
				.OnComplete(delegate ()
				{
					shooter.transform.position = currentPosition.transform.position ;
					ballChangeState = BallChangeState.None ;
				})
			);

			Vector3[] temp = new Vector3[3] {
				nextPosition.transform.position,
				changePathPosition.transform.position,
				currentPosition.transform.position,
			};

			shootSequence.Insert(0 ,
				HOTween.To( shooter.gameObject.transform , 0.3f , new TweenParms()
                .Prop("position", new PlugVector3Path(temp , PathType.Curved) )));

			shootSequence.Play() ;
		}

		// The new next shooter follows the same scripted-then-random rule, drawing from the
		// possibly trimmed remainColor2.
		Data.Bubble newBubble2 = new Data.Bubble();

		if( currentLevel.boardCondition.startColor != null && shooterBubbleCreateCount < currentLevel.boardCondition.startColor.Length )
			newBubble2.c = currentLevel.boardCondition.startColor[shooterBubbleCreateCount ++ ];
		else {
			newBubble2.c = remainColor2[Random.Range(0 , remainColor2.Count)] ;

			this.colorList.Add(newBubble2.c);
			if(  (Director.dataPostfix == "A" && this.colorList.Count > 3 || Director.dataPostfix == "B" && this.colorList.Count > 2 ) )
				this.colorList.RemoveAt(0);
		}


		nextShooter = Widget.Create<BubbleHandler>() ;

		nextShooter.transform.parent = shooterBoard.transform ;
		nextShooter.transform.position = nextPosition.transform.position ;

		if(startGame)
			nextShooter.transform.localScale = Vector3.one * Coordinate.sizeX ;
		else {
			// A next shooter created during play grows from zero to full size over 0.15 seconds.
			nextShooter.transform.localScale = Vector3.zero;

			HOTween.To( nextShooter.gameObject.transform , 0.15f , new TweenParms()
			           .Prop("localScale", new Vector3(Coordinate.sizeX , Coordinate.sizeX , Coordinate.sizeX) )) ;
		}
		nextShooter.name = "shooter" ;
		nextShooter.SetData( newBubble2 , false ) ;


		//리마인 카운트에 따라서 다음 숨김 처리//
		if( remainCount <= 0 ) {
			// With no moves left, the current shooter is hidden as well.
			shooter.gameObject.SetActive(false) ;

		}

		// With one move left the next bubble cannot be fired, so it is hidden. AddMove shows both
		// shooters again.
		if( remainCount <= 1 ) {
			nextShooter.gameObject.SetActive(false) ;
		}
	}

	/// <summary>
	/// Re-rolls a Normal shooter or next shooter whose colour has left the board. The new colour
	/// comes from those still present, or from the full palette if none are. Special types are left
	/// alone, and re-rolled colours also enter colorList.
	/// </summary>
	private void CheckRemainShooter() {
		if( grid.GetRemainCount() <= 0 )
			return ;

		List<int> remainColor = grid.GetRemainColor() ;


		if( remainColor.Count <= 0 ) {
			for( int i = 0 ; i < currentLevel.boardCondition.color.Length ; i ++ ) {
				remainColor.Add( currentLevel.boardCondition.color[i] );
			}
		}

		if( shooter.bubbleInfo.t == (int)BubbleType.Normal && remainColor.FindIndex( delegate(int c) {
			return c == shooter.bubbleInfo.c ;
		}) < 0 ){
			Data.Bubble temp = new Data.Bubble();
			temp.c = remainColor[Random.Range(0,remainColor.Count)];

			this.colorList.Add(temp.c);
			if(  (Director.dataPostfix == "A" && this.colorList.Count > 3 || Director.dataPostfix == "B" && this.colorList.Count > 2 ) )
				this.colorList.RemoveAt(0);

			shooter.SetData(temp, false) ;
		}

		if( nextShooter.bubbleInfo.t == (int)BubbleType.Normal && remainColor.FindIndex( delegate(int c) {
			return c == nextShooter.bubbleInfo.c ;
		}) < 0 ){
			Data.Bubble temp = new Data.Bubble();
			temp.c = remainColor[Random.Range(0,remainColor.Count)];

			this.colorList.Add(temp.c);
			if(  (Director.dataPostfix == "A" && this.colorList.Count > 3 || Director.dataPostfix == "B" && this.colorList.Count > 2 ) )
				this.colorList.RemoveAt(0);

			nextShooter.SetData(temp, false) ;
		}
	}


	//5 이상일때 보너스 버블//
	private void CheckComboShooter() {
		if( grid.GetRemainCount() <= 0 )
			return ;

		// A combo of exactly 5 swaps the current shooter for a bonus special flagged
		// isComboBubble. Shoot reports that bubble to onUseItem as a combo item.
		if( this.scoreInfo.popCombo == 5 && currentLevel.levelNumber >= minComboLevel - 1 ) {
			Data.Bubble temp = new Data.Bubble();
			// Random.Range(0,99) on ints yields 0 to 98. Values 0 to 42 (43 values) give Fire, 43
			// to 86 (44) give Firecracker, and 87 to 98 (12) give Lightning.
			int ran = Random.Range(0,99) ;

			if( ran < 43 )
				temp.t = (int)BubbleType.Fire ;
			else if( ran < 87 )
				temp.t = (int)BubbleType.Firecracker ;
			else 
				temp.t = (int)BubbleType.Lightning ;

			shooter.SetData(temp, false) ;
			shooter.isComboBubble = true ;
		}


	}
	//마우스 터치 관련 처리//
	private void MouseTouch() {
		if( shooterState != ShooterState.None ) return ;
		
		//터치 관련 내용//
		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
		// A touch counts only when the first raycast hit, within a range of 200, is tagged
		// _PlayTouchArea.
		RaycastHit[] hit = Physics.RaycastAll(ray , 200);

		if(  hit.Length > 0 && hit[0].collider.gameObject.CompareTag("_PlayTouchArea") ) {
			// Pressing inside the area while the guide is hidden starts aim_start.
			// OnCompleteBunnyAnimator moves it on to aim_idle.
			if(  !directions[0].activeSelf && Input.GetMouseButton(0) 
			   ) {
				this.bunnyAnimator.loop = false ;
				this.bunnyAnimator.AnimationName = "aim_start";
			}

		}
		else {
			// Moving outside the area cancels aiming: the guide is hidden and the bunny returns to
			// idle, so a release there does not fire.
			if( directions[0].activeSelf ) {
				this.bunnyAnimator.loop = true ;
				this.bunnyAnimator.AnimationName = "idle";
				this.DirectionActive(false);
			}
			return ;
		}

		// A release fires only if the guide is showing, meaning the player aimed inside the area
		// on an earlier frame. The path is computed now, and Update calls Shoot on the next frame.
		if( Input.GetMouseButtonUp(0)  ) {
			if( !directions[0].activeSelf )
				return ;

			shooterState = ShooterState.Move ;
			SetDestPosition () ;


			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "idle";
			this.DirectionActive(false);
		}
		else if( Input.GetMouseButton(0) ) {
			// The touch point relative to the shooter sets the aim. SetShooterDirection ignores
			// aims that point downward.
			Vector3 worldPos = viewCamera.ScreenToWorldPoint(new Vector3(  Input.mousePosition.x , Input.mousePosition.y )) ;

			Vector3 shooterPos = shooter.gameObject.transform.position ;

			SetShooterDirection( worldPos , shooterPos );

			// The first drag with the super guide on reports the item once; useFullGuide stops
			// repeats.
			if( isFullGuide && !useFullGuide ) {
                if( null != onUseItem )
                    onUseItem("SuperGuide" , false);
					
				useFullGuide = true ;

                if( null != onItemReset )
                    onItemReset();
			}

			DirectionMove() ;
			
			// If the guide was hidden, the dot colour cycle is reset, and prevDirectionCount is
			// made to differ so DirectionActive repaints the dots.
			if( !directions[0].activeSelf ) {
				directionCount = 0 ;
				prevDirectionCount = -1 ;
			}
				
			
			DirectionActive(true);
			
		}
	}

	/// <summary>
	/// The shine effect stops while a press begins and starts again on release.
	/// </summary>
	private void SetShine() {
		if( Input.GetMouseButtonUp(0) ) {
			changeShine.StartAnimation();
		}
		else if( Input.GetMouseButtonDown(0) ) {
			changeShine.StopAnimation();
		}
	}

	private void Shoot() {

		SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_shoot", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false) ;

		changeShine.StopAnimation();

		// Keeps the fired bubble, because GenerateShooter replaces shooter while this bubble is
		// still being resolved.
		moveShooter = shooter ;


        // Item bubbles the player chose are reported with false and combo bonus bubbles with true,
        // each under its type name.
        if( (IsSpecialBubble(this.moveShooter.bubbleInfo.t) || this.moveShooter.bubbleInfo.t == (int)BubbleType.Rainbow) && !moveShooter.isComboBubble && null != this.onUseItem ) {
            this.onUseItem(((BubbleType)this.moveShooter.bubbleInfo.t).ToString() , false ) ;
        } else if( this.moveShooter.isComboBubble && null != this.onUseItem )
            this.onUseItem( ((BubbleType)this.moveShooter.bubbleInfo.t).ToString(), true );
            
		// Each path point takes 1/60 of a second, so 45 points take 0.75 seconds at a linear ease.
		float time = movePaths.Count / 60f ;
		shooterState = ShooterState.Fly;

        // On arrival the bubble is placed in the grid at the chosen cell, and state Park hands the
        // turn to CoParking on the next Update.
        TweenParms parms = new TweenParms()
            .Prop("position", new PlugVector3Path( movePaths.ToArray()  , PathType.Curved) )
            .Ease(EaseType.Linear)
            .OnComplete(delegate()
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_join", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);

                moveShooter.particle.Stop();
                moveShooter.particle2.Stop();
                grid.Set(this.parkingStateInfo.destPoint, moveShooter);
                shooterState = ShooterState.Park;
            })
            .OnStart(delegate()
            {
                moveShooter.particle.Play();
                moveShooter.particle2.Play();
            });

		HOTween.To( moveShooter.transform , time , parms);
	}

	//버블 초기화//
	private void InitComboScore() {
		// Only the per-turn totals are cleared. popCombo and dropCombo carry over across turns.
		scoreInfo.popScore = 0 ;
		scoreInfo.dropScore = 0 ;

		scoreInfo.popComboPositions.Clear();
		scoreInfo.dropComboPositions.Clear();
	}

	//팝 버블시 콤보 증가 감소 //
	private void SetPopCombo() {
		//팝핑이 되었다.//
		if( this.scoreInfo.popScore > 0 ) {
			// A turn with any pop raises popCombo by one, up to 6. A turn without pops resets it
			// to -1, so the next popping turn makes it 0 and shows no popup. Losing the combo at 4
			// on combo levels plays fail_combo.
			if( scoreInfo.popCombo < 6 ) 
				scoreInfo.popCombo ++ ;
		}
		else {
			if( this.scoreInfo.popCombo == 4 && currentLevel.levelNumber >= minComboLevel - 1 ) {
				this.bunnyAnimator.loop = false ;
				this.bunnyAnimator.AnimationName = "fail_combo";
			}

			scoreInfo.popCombo = -1 ;
		}
	}

	//드랍 버블 시 콤보 증가 감소//
	private void SetDropCombo() {
		//팝핑을 하였고 드랍이 된 경우에만 카운팅 느낌으로//
		if( this.scoreInfo.popScore > 0 && scoreInfo.dropScore > 0 ) {
			// The drop combo grows, up to 2, only on turns that both pop and drop. It resets to -1
			// on turns without pops and is left unchanged when a pop drops nothing.
			if( scoreInfo.dropCombo < 2 ) 
				scoreInfo.dropCombo ++ ;
		}
		else if( this.scoreInfo.popScore <= 0 ){ //팝이 되지 않았으면 새롭게//
			scoreInfo.dropCombo = -1 ;
		}

	}



	//매치 버블 관련 처리//
	private void SetMatchState() {
        //폭발 버블의 경우 상태 설정이 다른 버블과 조금 다름//
        if( IsSpecialBubble( moveShooter.bubbleInfo.t ) )
            return ;

		// A rainbow matches whatever it touches: adjacent Ice, plus the whole same-colour group of
		// each adjacent Normal, Morph, baby or GhostLink bubble, with no minimum size. The rainbow
		// itself is included.
		if( moveShooter.bubbleInfo.t == (int)BubbleType.Rainbow ) {
			List<BubbleHandler> matchTargets = new List<BubbleHandler>();
			matchTargets.Add(moveShooter);

			List<Point> points = Coordinate.GetNeighborPoints( new Point(moveShooter.bubbleInfo.x , moveShooter.bubbleInfo.y) );
			for( int j = 0 ; j < points.Count ; j++ ) {
				BubbleHandler neighborBubble = grid.Get(points[j]);
				if( neighborBubble != null && neighborBubble.bubbleInfo.t == (int)BubbleType.Ice )
					matchTargets.Add( neighborBubble );
				else if( neighborBubble != null ) {
					if( neighborBubble.bubbleInfo.t == (int)BubbleType.Normal || neighborBubble.bubbleInfo.t == (int)BubbleType.Morph || neighborBubble.bubbleInfo.t == (int)BubbleType.baby || neighborBubble.bubbleInfo.t == (int)BubbleType.GhostLink)  {
						List<BubbleHandler> subBubbles = GetMatchBubble( neighborBubble );

						for( int k = 0 ; k < subBubbles.Count ; k++ ) {
							if( matchTargets.FindIndex( delegate(BubbleHandler item) {
								return item.gameObject == subBubbles[k].gameObject ;
							}) < 0 ) {
								matchTargets.Add( subBubbles[k] );
							}
						}
					}
				}
			}


			for( int j = 0 ; j < matchTargets.Count ; j ++ ) {
				matchTargets[j].state = BubbleState.Match ;
			}
		}
		else {
			// Other bubbles need a connected same-colour group of at least 3, counting the landed
			// bubble. The shooter plus two touching bubbles of its colour matches; the shooter
			// plus one does not.
			List<BubbleHandler> matchTargets = GetMatchBubble( moveShooter ) ;

			if( matchTargets.Count >= 3 ) {
				for( int i = 0 ; i < matchTargets.Count ; i ++ ) {
					matchTargets[i].state = BubbleState.Match ;
				}
			}
		}

		

        
	}

	/// <summary>
	/// A breadth-first fill: the list grows while it is walked. A neighbour joins when it is not
	/// yet listed, has the same colour value as the bubble that reached it, and is a Normal, Morph,
	/// baby or GhostLink type. The start bubble is included whatever its type.
	/// </summary>
	private List<BubbleHandler> GetMatchBubble( BubbleHandler bubble ) {
		List<BubbleHandler> matchTargets = new List<BubbleHandler>() ;
		matchTargets.Add(bubble);

		for( int i =0 ; i < matchTargets.Count ; i ++ ) {
			List<Point> points = Coordinate.GetNeighborPoints( new Point(matchTargets[i].bubbleInfo.x , matchTargets[i].bubbleInfo.y) );
			for( int j = 0 ; j < points.Count ; j++ ) {
				BubbleHandler targetBubble = grid.Get( points[j] );

				if( targetBubble != null  &&  matchTargets.FindIndex(delegate(BubbleHandler item) {
					return item.gameObject == targetBubble.gameObject ;
				}) < 0 && targetBubble.bubbleInfo.c == matchTargets[i].bubbleInfo.c ) {
					if( targetBubble.bubbleInfo.t == (int)BubbleType.Normal || targetBubble.bubbleInfo.t == (int)BubbleType.Morph || targetBubble.bubbleInfo.t == (int)BubbleType.baby || targetBubble.bubbleInfo.t == (int)BubbleType.GhostLink) 
						matchTargets.Add( targetBubble );
				}
			}
		}

		return matchTargets;

	}

	//캐럿 상태 관련//
	private void SetCarrotState() {
		// Collects the landed bubble and any carrot next to it. If at least one carrot is there,
		// every collected bubble is marked Match, so CoMatchBubble pops them.
		List<BubbleHandler> matchtargets = new List<BubbleHandler>();

		matchtargets.Add( moveShooter );

		List<Point> points = Coordinate.GetNeighborPoints(new Point( matchtargets[0].bubbleInfo.x , matchtargets[0].bubbleInfo.y )) ;

		for( int i = 0 ; i < points.Count ; i ++ ) {
			BubbleHandler targetBubble = grid.Get( points[i] );

			if( targetBubble != null && matchtargets.FindIndex(delegate(BubbleHandler item) {
				return item.gameObject == targetBubble.gameObject ;
			}) < 0 && targetBubble.bubbleInfo.t == (int)BubbleType.Carrot ) {
				matchtargets.Add( targetBubble );
			}
		}

        // A special landed bubble is taken out of the list, so it stays in the special chain
        // instead of being popped as a match.
        if( this.IsSpecialBubble( moveShooter.bubbleInfo.t ) )
            matchtargets.RemoveAt(0);

		if( matchtargets.FindIndex(delegate(BubbleHandler item) {
			return item.bubbleInfo.t == (int)BubbleType.Carrot ;
		}) >= 0 ) {
			for( int i = 0 ; i < matchtargets.Count ; i ++ ) {
				matchtargets[i].state = BubbleState.Match ;
			}
		}

	}

	private void SetCloudState() {
		// Only clouds touching the landed cell are marked; the landed bubble itself is not.
		List<BubbleHandler> matchtargets = new List<BubbleHandler>();

		List<Point> points = Coordinate.GetNeighborPoints(new Point( moveShooter.bubbleInfo.x , moveShooter.bubbleInfo.y )) ;

		for( int i = 0 ; i < points.Count ; i ++ ) {
			BubbleHandler targetBubble = grid.Get( points[i] );

			if( targetBubble != null && matchtargets.FindIndex(delegate(BubbleHandler item) {
				return item.gameObject == targetBubble.gameObject ;
			}) < 0 && targetBubble.bubbleInfo.t == (int)BubbleType.Cloud ) {
				matchtargets.Add( targetBubble );
			}
		}

		if( matchtargets.FindIndex(delegate(BubbleHandler item) {
			return item.bubbleInfo.t == (int)BubbleType.Cloud ;
		}) >= 0 ) {
			for( int i = 0 ; i < matchtargets.Count ; i ++ ) {
				matchtargets[i].state = BubbleState.Cloud ;
			}
		}
	}

	private void SetRemainCloudState() {
		List<BubbleHandler> cloudBubbles = this.grid.GetUnLinkCloud() ;

		for( int i = 0 ; i < cloudBubbles.Count ; i ++ ) {
			cloudBubbles[i].state = BubbleState.Cloud ;
		}
	}


	//스페셜 관련 상태 처리//
	private List<BubbleHandler> SetSpecialState( List<BubbleHandler> specialBubbles ) {

		// A snapshot of the current wave, so its members are not targeted by one another.
		List<BubbleHandler> tempSpecialBubbles = new List<BubbleHandler>();
		for( int i = 0 ; i < specialBubbles.Count ; i ++ )
			tempSpecialBubbles.Add(specialBubbles[i]) ;


		// Specials hit by this wave are not marked here. They are returned as the next wave, which
		// CoParking processes after the current pops.
		List<BubbleHandler> nextSpecialBubbles = new List<BubbleHandler>();
		for( int i = 0 ; i < specialBubbles.Count ; i ++ ) {
			if( specialBubbles[i].bubbleInfo.t == (int)BubbleType.Fire ) {
				specialBubbles[i].state = BubbleState.Fire ;

				// Fire covers every cell within 2 steps, plus its own cell.
				List<Point> points = Coordinate.GetNeighbor2Points(new Point( specialBubbles[i].bubbleInfo.x , specialBubbles[i].bubbleInfo.y ), 2 ) ;
				points.Add( new Point( specialBubbles[i].bubbleInfo.x , specialBubbles[i].bubbleInfo.y ) ) ;
				for( int j = 0 ; j < points.Count ; j ++ ) {
					BubbleHandler targetBubble = grid.Get( points[j] );

					// Metal, the spike types, wolf, GhostAlways and the other listed types are
					// skipped by all three effects.
					if( targetBubble != null && tempSpecialBubbles.FindIndex(delegate(BubbleHandler item) {
						return item.gameObject == targetBubble.gameObject ;
					}) < 0
					   && targetBubble.bubbleInfo.t != (int)BubbleType.Metal && targetBubble.bubbleInfo.t != (int)BubbleType.Spike &&
					    targetBubble.bubbleInfo.t != (int)BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != (int)BubbleType.SpikeDisable &&
					    targetBubble.bubbleInfo.t != (int)BubbleType.Wolf && targetBubble.bubbleInfo.t != 1101 &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.GhostAlways
					) {
						if(this.IsSpecialBubble( targetBubble.bubbleInfo.t )) {
							nextSpecialBubbles.Add( targetBubble );
						} else {
							targetBubble.state = BubbleState.FireMatch ;
						}

					}

					

				}

			}
			else if( specialBubbles[i].bubbleInfo.t == (int)BubbleType.Firecracker ) {
				specialBubbles[i].state = BubbleState.Firecracker ;

				// A firecracker hits its own cell and the 5 cells above it, where y decreases. On
				// an even row x stays fixed; on an odd row it alternates between x and x+1. From
				// (3,5) the cells are (3,5), (4,4), (3,3), (4,2), (3,1) and (4,0).
				for( int j = 0 ; j < 6 ; j ++ ) {
					int y = specialBubbles[i].bubbleInfo.y - j ;
					int x = specialBubbles[i].bubbleInfo.y % 2 == 0 ? specialBubbles[i].bubbleInfo.x :
					j % 2 == 0 ? specialBubbles[i].bubbleInfo.x : specialBubbles[i].bubbleInfo.x + 1;

					BubbleHandler targetBubble = grid.Get( new Point(x,y) );

					if( targetBubble != null && tempSpecialBubbles.FindIndex(delegate(BubbleHandler item) {
						return item.gameObject == targetBubble.gameObject ;
					}) < 0
					   && targetBubble.bubbleInfo.t != (int)BubbleType.Metal && targetBubble.bubbleInfo.t != (int)BubbleType.Spike &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != (int)BubbleType.SpikeDisable &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.Wolf && targetBubble.bubbleInfo.t != 1101 &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.GhostAlways) {

						if(this.IsSpecialBubble( targetBubble.bubbleInfo.t )) {
							nextSpecialBubbles.Add( targetBubble );
						}
						else {
							targetBubble.state = BubbleState.FirecrackerMatch ;
							// Each row above adds 0.1 seconds of delay so the blast climbs; a
							// target 3 rows up waits 0.3.
							targetBubble.effectTime = (specialBubbles[i].bubbleInfo.y - targetBubble.bubbleInfo.y) / 10f ;
						}

					}

						
				}

			}
			else if( specialBubbles[i].bubbleInfo.t == (int)BubbleType.Lightning ) {
				specialBubbles[i].state = BubbleState.Lightning ;

				// Lightning hits every column of its row, from 0 to width - 1.
				for( int j = 0 ; j < Coordinate.width ; j ++ ) {
					BubbleHandler targetBubble = grid.Get( new Point(j , specialBubbles[i].bubbleInfo.y)) ;

					if( targetBubble != null && tempSpecialBubbles.FindIndex(delegate(BubbleHandler item) {
						return item.gameObject == targetBubble.gameObject ;
					}) < 0
					   && targetBubble.bubbleInfo.t != (int)BubbleType.Metal && targetBubble.bubbleInfo.t != (int)BubbleType.Spike &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.SpikeEnable && targetBubble.bubbleInfo.t != (int)BubbleType.SpikeDisable &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.Wolf && targetBubble.bubbleInfo.t != 1101 &&
					   targetBubble.bubbleInfo.t != (int)BubbleType.GhostAlways) {

						if(this.IsSpecialBubble( targetBubble.bubbleInfo.t )) {
							nextSpecialBubbles.Add( targetBubble );
						} else {
							targetBubble.state = BubbleState.LightningMatch ;
						}
					}
				}

			}
		}

		return nextSpecialBubbles ;
	}

	//고스트로 되돌려 주기//
	private void SetRemainGhost() {
		grid.SetRemainGhost() ;
	}

	//드랍 상태 관련//
	private void SetDropState() {
		if( grid.GetRemainCount() <= 0 )
			return ;

		// The bubbles returned by grid.GetUnLinkBubble are marked Drop for CoDropBubble.
		List<BubbleHandler> dropBubbles = grid.GetUnLinkBubble();

		for( int i = 0 ; i < dropBubbles.Count ; i ++ ) {
			dropBubbles[i].state = BubbleState.Drop ;
		}
	}

	//충돌 버블 살짝 튀어나옴//
	private void BounceBubbles() {
        // Pushes bubbles within 2 cells of the landing spot away from it, harder the closer they
        // are. The push is sizeX / distance / 1.5, so with sizeX 1 a bubble 1 unit away moves 0.67
        // and one 2 units away moves 0.33.
        List<Point> points = Coordinate.GetNeighbor2Points(this.parkingStateInfo.destPoint , 2 );
		for( int i = 0 ; i < points.Count ; i ++ ) {
			BubbleHandler targetBubble = grid.Get( points[i] );
			if( targetBubble != null ) {
				Vector3 normalizedVector = Vector3.Normalize(targetBubble.transform.position - parkingStateInfo.destPosition) ;

				float distance = Mathf.Abs( Vector3.Distance(targetBubble.transform.position , parkingStateInfo.destPosition ) );

				normalizedVector = normalizedVector * (Coordinate.sizeX / distance) / 1.5f;

				// The landed bubble gets the opposite push.
				if( targetBubble == moveShooter ) {
					normalizedVector = -normalizedVector ;
				}

				// A zero distance gives no direction and would divide by zero, so that bubble gets
				// no bounce.
				if( distance > 0 )
					Bounce( targetBubble.gameObject , normalizedVector , 1 , 0.1f , distance);
			}
		}

	}


	private void Bounce(GameObject go, Vector3 offset, int count , float offsetFloat , float distance ) {

		if( go == null ) return ;

		// Finishing any running bounce on this object first snaps it to rest. The position
		// captured next is then its resting spot, so repeated bounces do not drift.
		HOTween.Complete( go.GetInstanceID().ToString() ) ;
		Vector3 originalPosition = go.transform.localPosition;
		
		// The wobble path after the push swings to alternating sides with amplitudes of
		// offset*offsetFloat divided by 1.3, 1.6, 1.9 and 2.1, then returns to rest.
		Vector3[] temp = new Vector3[5] {

			new Vector3(
				originalPosition.x - offset.x * offsetFloat / 1.3f,
                originalPosition.y - offset.y * offsetFloat / 1.3f,
                originalPosition.z),

            new Vector3(
                originalPosition.x + offset.x * offsetFloat / 1.6f,
                originalPosition.y + offset.y * offsetFloat / 1.6f,
                originalPosition.z),

            new Vector3(
                originalPosition.x - offset.x * offsetFloat / 1.9f,
                originalPosition.y - offset.y * offsetFloat / 1.9f,
                originalPosition.z),

            new Vector3(
                originalPosition.x + offset.x * offsetFloat / 2.1f,
                originalPosition.y + offset.y * offsetFloat / 2.1f,
                originalPosition.z),

            originalPosition
            
        };

        TweenParms parms =  new TweenParms()
            .Prop("localPosition", new PlugVector3Path(temp, PathType.Curved))
            .Ease(EaseType.EaseOutQuad);

		Sequence shootBounce = new Sequence(new SequenceParms().Id(go.GetInstanceID().ToString()));

		// The delay grows with distance (distance / 20, so 2 units waits 0.1 seconds), which makes
		// the push ripple outward. It is followed by a 0.1 second push and a 2.5 second settle.
		shootBounce.AppendInterval(distance / 20);
		shootBounce.Append(
			HOTween.To(go.transform, 0.1f, new TweenParms()
			           .Prop("localPosition", new Vector3(originalPosition.x + offset.x * offsetFloat, originalPosition.y + offset.y * offsetFloat, originalPosition.z))
			           .Ease(EaseType.EaseOutQuad)));

		shootBounce.Append(
			HOTween.To(go.transform, 2.5f, parms));

		shootBounce.Play();
	}

	//게임 보드 이동 처리//
	private IEnumerator CoBoardPosition( bool isStart ) {

		if( isStart )
			shooterState = ShooterState.None ;

		// Lifts the grid once grid.GetHighY() reaches 7: below that it sits at 0, and otherwise it
		// rises by sizeY for each step past 7, so 10 lifts it 3 rows.
		int highY = grid.GetHighY() ;
		Vector3 destPosition = Vector3.zero ;
		if( highY >= 7 )
			destPosition = Vector3.zero + Vector3.up * ( Coordinate.sizeY * (highY - 7)) ;


		// Opening only: the grid starts 15 rows lower and the shooter board highY + 8 rows below
		// the grid, and both then slide into place over the same time.
		if( isStart )
			grid.transform.localPosition += Vector3.down * ( Coordinate.sizeY * 15 ) ;

		// The slide moves at 10 units per second, so 25 units takes 2.5 seconds.
		float time = Vector3.Distance( grid.transform.localPosition , destPosition ) / 10 ;


		if( isStart ) {
			Vector3 originalPosition = shooterBoard.transform.position ;
			Vector3 shooterPosition = grid.transform.position ;
			shooterPosition.y -= (Coordinate.sizeY * (highY + 8) ); 

			shooterBoard.transform.position = new Vector3(shooterBoard.transform.position.x , shooterPosition.y , shooterBoard.transform.position.z );
			HOTween.To( shooterBoard.transform , time , new TweenParms().Prop("position", originalPosition ) );
		}

		HOTween.To( grid.transform , time , new TweenParms().Prop("localPosition" , destPosition )) ;

		// For slides over a second, onPuzzleReady fires half a second before the end and the total
		// wait still equals the slide time. Shorter slides fire it at once and then wait the whole
		// time.
		if( time > 1 )
			yield return new WaitForSeconds(time - 0.5f) ;

        if( isStart && null != this.onPuzzleReady )
			onPuzzleReady();

		if( time > 1 )
			yield return new WaitForSeconds(0.5f);
		else
			yield return new WaitForSeconds(time);

		// The shine and the move counter update after the board has settled.
		changeShine.StartAnimation();

		this.onMoveCount( this.moveCount ) ;
	}

	//가시 버블 관련//
	private IEnumerator CoSpikeBubble() {
		int x = moveShooter.bubbleInfo.x;
		int y = moveShooter.bubbleInfo.y;
		// The landed bubble leaves the grid at once, and its object is destroyed when the match
		// animation ends.
		grid.Destroy(new Point(x, y));
		yield return StartCoroutine(moveShooter.CoAnimationMatch(0, new Point(x, y), 1, delegate(BubbleHandler handler, int _score) {
			Destroy(handler.gameObject);
		}));
	}

	//구름 관련//
	private IEnumerator CoCloudBubble( float offestTime , System.Action<float> returnTime ) {

		// Pops every bubble in Cloud state at the same delay. Nothing is awaited here; the
		// animations run on, and their callbacks add score and mission progress. It reports offset
		// + 0.5 only when something popped, so an empty pass does not lengthen the turn.
		List<BubbleHandler> cloudBubbles = grid.GetCloudBubbles();
		
		for( int i = 0 ; i < cloudBubbles.Count ; i ++ ) {
			cloudBubbles[i].effectTime = 0;
			int x = cloudBubbles[i].bubbleInfo.x ;
			int y = cloudBubbles[i].bubbleInfo.y ;
			scoreInfo.popScore += cloudBubbles[i].GetPopScore() ;
			scoreInfo.popComboPositions.Add( cloudBubbles[i].transform.position );

			// The cell is freed at once, so later drop checks in this turn do not see it.
			grid.Destroy(new Point( x,y));

			StartCoroutine(cloudBubbles[i].CoAnimationMatch( offestTime, new Point(x,y) , 1 , delegate(BubbleHandler handler, int _score) {

                // Baby, wolf and carrot bubbles count toward the mission when their animation
                // ends.
                if( handler.bubbleInfo.t == (int)BubbleType.baby || handler.bubbleInfo.t == (int)BubbleType.Wolf || handler.bubbleInfo.t == (int)BubbleType.Carrot ) {
                    this.missionCtrl.SetMission( handler );
                    this.bunnyAnimator.AnimationName= "happy";
				}

				scoreInfo.score += _score ;
				scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);
                scoreProgress.SetProgress( this.scoreInfo );

				Destroy(handler.gameObject);

			} ));

		}

        if( returnTime != null && cloudBubbles.Count > 0) 
            returnTime.Invoke(offestTime + 0.5f) ;

		yield break;
	}

	//매치 관련//
	private IEnumerator CoMatchBubble( System.Action<float> returnTime  ) {

		List<BubbleHandler> matchBubbles = grid.GetMatchBubbles();
		List<BubbleHandler> pangBubbles = new List<BubbleHandler>();

		// Ice next to matched bubbles first turns Normal in the matched colour. It is not marked
		// Match, so it stays on the board.
		this.SetIceBubble(matchBubbles);

		// Pops spread outward in waves from the landed bubble across matched neighbours. Each wave
		// starts 0.1 seconds after the previous one and gets the next sound index.
		List<BubbleHandler> sortMatchTarget = new List<BubbleHandler>();
		if( matchBubbles.Count > 0 )
			sortMatchTarget.Add(moveShooter);

		int soundIndex = 0 ;
		float offsetTime = 0 ;
		float time = 0 ;

		while( sortMatchTarget.Count > 0 ) {

			soundIndex ++ ;
			List<BubbleHandler> sortNextMatchTarget = new List<BubbleHandler>();


			for( int i = 0 ; i < sortMatchTarget.Count ; i ++ ) {
				List<BubbleHandler> neighborBubbles = grid.GetNeighborBubbles(sortMatchTarget[i]) ;
				for( int j = 0 ; j < neighborBubbles.Count ; j ++ ) {
					if( sortMatchTarget.FindIndex( delegate(BubbleHandler item) {
						return item == neighborBubbles[j];
					}) < 0 &&
                        sortNextMatchTarget.FindIndex( delegate(BubbleHandler item) {
						    return item == neighborBubbles[j];
                    }) < 0 && 
					   pangBubbles.FindIndex( delegate(BubbleHandler item) {
					    	return item == neighborBubbles[j];
					    }) < 0 &&
					    matchBubbles.FindIndex(delegate(BubbleHandler item) {
							return item == neighborBubbles[j] ;
						}) >= 0 ) {
						sortNextMatchTarget.Add( neighborBubbles[j] );
					}
				}
			}

			for( int i = 0 ; i < sortMatchTarget.Count ; i ++ ) {

				// The landed bubble seeds the first wave even when it is not in Match state, but
				// only Match bubbles pop.
				if( sortMatchTarget[i].state != BubbleState.Match )
					continue ;
				
				sortMatchTarget[i].effectTime = offsetTime ;
				
				pangBubbles.Add( sortMatchTarget[i] ) ;
				
				int x = sortMatchTarget[i].bubbleInfo.x;
				int y = sortMatchTarget[i].bubbleInfo.y ;
				if( sortMatchTarget[i].bubbleInfo.t == (int)BubbleType.baby ) {
					missionCtrl.LandingBaby( sortMatchTarget[i] , babyPosition ) ;
				}

				scoreInfo.popScore += sortMatchTarget[i].GetPopScore() ;
				scoreInfo.popComboPositions.Add( sortMatchTarget[i].transform.position );

				grid.Destroy(new Point( x,y));

				// The last bubble of the last wave sets the end time: three waves give 0.2 + 0.5 =
				// 0.7 seconds.
				if( sortNextMatchTarget.Count == 0 && i == sortMatchTarget.Count - 1 ) {
					time = offsetTime + 0.5f;
				}

				StartCoroutine(sortMatchTarget[i].CoAnimationMatch( offsetTime, new Point(x,y) , soundIndex , delegate(BubbleHandler handler, int _score) {

					if( handler.bubbleInfo.t == (int)BubbleType.baby || handler.bubbleInfo.t == (int)BubbleType.Wolf || handler.bubbleInfo.t == (int)BubbleType.Carrot ) {
						this.missionCtrl.SetMission( handler );
						this.bunnyAnimator.AnimationName= "happy";
					}

					scoreInfo.score += _score ;
					scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);
                    scoreProgress.SetProgress( this.scoreInfo );

					Destroy(handler.gameObject);
					

				} ));
			}


			if( sortNextMatchTarget.Count == 0 ) {
				break ;
			}

			sortMatchTarget.Clear();

			for( int i = 0 ; i < sortNextMatchTarget.Count ; i ++ ) {
				sortMatchTarget.Add( sortNextMatchTarget[i] );
			}

			sortNextMatchTarget.Clear() ;


			offsetTime += 0.1f ;

		}

        if( returnTime != null ) 
            returnTime.Invoke(time);    

		// A short wait, so the caller resumes on a later frame after the pops have started.
		yield return new WaitForSeconds(0.01f);
	}

	//스페셜 버블 관련 효과//
	private IEnumerator CoSpecialBubble() {

		// Spawns one effect for each special that SetSpecialState gave a Lightning, Firecracker or
		// Fire state. It starts the effects and returns without waiting.
		List<BubbleHandler> specialBubbles = grid.GetSpecialBubbles();

		for( int i = 0 ; i < specialBubbles.Count ; i ++ ) {


			if( specialBubbles[i].state == BubbleState.Lightning ) {


                SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_lightning", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);


				LightningFullHandler temp = Widget.Create<LightningFullHandler>() ;

				temp.transform.parent = this.transform ;

				Vector3 temppos = specialBubbles[i].transform.position;
				temppos.z = -20;
				temp.transform.position = temppos ;

				// The lightning effect is centred horizontally on this object at the bubble's
				// height and drawn in front at z -20.
				temp.transform.localPosition = new Vector3(0,temp.transform.localPosition.y,temp.transform.localPosition.z);
				temp.name = "LightningFull" ;

				temp.Play() ;
			}
			else if( specialBubbles[i].state == BubbleState.Firecracker) {

                SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_firecracker", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
				
				List<Vector3> positions = new List<Vector3>();

				// The same six cells as the firecracker targets in SetSpecialState, turned into
				// grid-local positions for the effect to travel through.
				for( int j = 0 ; j < 6 ; j ++ ) {
					int y = specialBubbles[i].bubbleInfo.y - j ;
					int x = specialBubbles[i].bubbleInfo.y % 2 == 0 ? specialBubbles[i].bubbleInfo.x :
					j % 2 == 0 ? specialBubbles[i].bubbleInfo.x : specialBubbles[i].bubbleInfo.x + 1;

					positions.Add(Coordinate.PuzzleToWorld(x,y) );
				}
				
				FirecrackerHandler temp = Widget.Create<FirecrackerHandler>() ;
				
				temp.transform.parent = grid.transform ;

				temp.transform.localPosition = positions[0] + Vector3.back * 20  ;
				temp.name = "Firecracker" ;

				temp.Play(positions) ;
			}
			else if( specialBubbles[i].state == BubbleState.Fire ) {

				SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_fire", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
				
				FireHandler temp = Widget.Create<FireHandler>() ;
				
				temp.transform.parent = this.transform ;

				Vector3 temppos = specialBubbles[i].transform.position;
				temppos.z -= 5;

				temp.transform.position = temppos ;
				temp.name = "Fire" ;
				temp.Play() ;
			}

		}

		yield break;
	}

	//스페셜 매치 관련//
	private IEnumerator CoSpecialMatchBubble( System.Action<float> returnTime ) {
		List<BubbleHandler> matchBubbles = grid.GetMatchBubbles();
		
		// Sorting by effectTime puts the latest delay last, so the last index sets the end time. A
		// firecracker target 4 rows up, at 0.4, gives 0.9 seconds.
		matchBubbles.Sort( delegate(BubbleHandler item1, BubbleHandler item2) {
			return item1.effectTime.CompareTo(item2.effectTime) ;
		});


        float time = 0 ;
		for( int i = 0 ; i < matchBubbles.Count ; i ++ ) {
			int x = matchBubbles[i].bubbleInfo.x ;
			int y = matchBubbles[i].bubbleInfo.y ;

			if( matchBubbles[i].bubbleInfo.t == (int)BubbleType.baby ) {
				missionCtrl.LandingBaby( matchBubbles[i] , babyPosition ) ;
			}

			grid.Destroy(new Point( x,y));

			if( i == matchBubbles.Count - 1 ) {
				time = matchBubbles[i].effectTime + 0.5f ;
			}
			
			scoreInfo.popScore += matchBubbles[i].GetPopScore();
			scoreInfo.popComboPositions.Add( matchBubbles[i].transform.position) ;

			StartCoroutine(matchBubbles[i].CoAnimationSpecialMatch( matchBubbles[i].effectTime , new Point(x,y) , delegate(BubbleHandler handler, int _score) {

				if( handler.bubbleInfo.t == (int)BubbleType.baby || handler.bubbleInfo.t == (int)BubbleType.Wolf || handler.bubbleInfo.t == (int)BubbleType.Carrot ) {
					this.missionCtrl.SetMission( handler );
					this.bunnyAnimator.AnimationName= "happy";
				}

				scoreInfo.score += _score ;
				scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);
                scoreProgress.SetProgress( this.scoreInfo );

				Destroy(handler.gameObject);
			} ));		
		}

        if( returnTime != null ) 
            returnTime.Invoke(time);    


		yield return new WaitForSeconds(0.01f);
	}

	//콤보 표시 포지션//
	private Vector3 GetComboPosition( List<Vector3> positions ) {
		// Returns the centre of the horizontal span, 1.5 below the lowest point. Points at x -1
		// and 3 with a lowest y of 2 give (1, 0.5, 0).
		float maxX = -999 ;
		float minX = 999 ;
		float lowY = 999 ;
		for( int i = 0 ; i < positions.Count ; i ++ ) {
			if( positions[i].x > maxX )
				maxX = positions[i].x ;

			if( positions[i].x < minX )
				minX = positions[i].x ;

			if( positions[i].y < lowY )
				lowY = positions[i].y ;
		}

		return new Vector3( (maxX + minX) / 2 , lowY - 1.5f , 0 ) ;
	}

	//팝 콤보 관련//
	private IEnumerator CoPopComboAnimation( float delay ) {

		yield return new WaitForSeconds(delay);

		string[] comboSound = {"score_bonus1" , "score_bonus2" , "score_bonus3" } ;
		SingletonMonoBehaviour<SoundManager>.Instance.Play( comboSound[Random.Range(0,comboSound.Length)], SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false );

		Vector3 position = this.GetComboPosition(scoreInfo.popComboPositions);

		BubbleComboScoreHandler scoreWidget = Widget.Create<BubbleComboScoreHandler>() ;

		scoreWidget.transform.parent = this.transform.parent ;
		scoreWidget.transform.position = position + Vector3.back * 50 ;
		scoreWidget.name = "score" ;

		// The bonus is this turn's popScore times the multiplier for the current combo; the caller
		// runs this only with popCombo above 0.
		int comboScore = scoreInfo.popScore * scoreInfo.popComboMultiple[scoreInfo.popCombo] ;
		string[] comboText = {"GOOD!","GREAT!","COOL!","NICE!",	"AWESOME!","AMAZING!"} ;

		string comboMessage = string.Format("{0}\n{1}",comboScore , comboText[Random.Range(0,comboText.Length)] ) ;
		scoreWidget.SetData(comboMessage);	

		scoreInfo.score += comboScore ;
        scoreProgress.SetProgress( this.scoreInfo );
        

		this.scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);

	}

	//드랍 관련//
	private IEnumerator CoDropBubble( System.Action<float> returnTime , bool isClear = false ) {
		List<BubbleHandler> dropBubbles = grid.GetDropBubbles();

        // With nothing to drop, the end time is 0 and the coroutine ends.
        if( dropBubbles.Count <= 0 )
        {
            returnTime(0);
            yield break;
        }

         

		float offsetTime = 0 ;
        float time = 0 ;
		for( int i = 0 ; i < dropBubbles.Count ; i ++ ) {
			 



			int x = dropBubbles[i].bubbleInfo.x ;
			int y = dropBubbles[i].bubbleInfo.y ;
			Vector3 position1 = dropBubbles[i].transform.position;
			// The landing x is random within 3 units on either side, clamped to the walls. The
			// landing y is the drop line raised by up to 0.5.
			Vector3 position2 = new Vector3(Mathf.Clamp( Random.Range(position1.x - 3 , position1.x + 3 ), minX, maxX), dropPosition.transform.position.y , 0);

			float offset = Random.Range(0, 0.5f);
			position2.y += offset ;

			// Babies fly to babyPosition even in the clear sweep. Mission progress and the happy
			// animation happen only on normal turns.
			if( dropBubbles[i].bubbleInfo.t == (int)BubbleType.baby ) {
				missionCtrl.LandingBaby( dropBubbles[i] , babyPosition ) ;
			}

			if( dropBubbles[i].bubbleInfo.t == (int)BubbleType.baby || dropBubbles[i].bubbleInfo.t == (int)BubbleType.Wolf || dropBubbles[i].bubbleInfo.t == (int)BubbleType.Carrot ) {
				if( !isClear ) {
                    dropBubbles[i].babyAnimator.gameObject.SetActive(false);
					this.missionCtrl.SetMission( dropBubbles[i] );
					this.bunnyAnimator.AnimationName = "happy";
				}
			}


			grid.Destroy(new Point( x,y));

			// Fall time is height / 6.5 seconds, capped at 1, or 0.7 when the landing is not
			// below, then jittered by up to 0.05. A 5 unit fall takes about 0.77 seconds.
			float animationTime = (position1.y - position2.y) / 6.5f ;

			if( animationTime <= 0 ) animationTime = 0.7f ;
			else if( animationTime > 1 ) animationTime = 1 ;

			animationTime += Random.Range(-0.05f , 0.05f );

			// The end time is the latest fall plus 0.3, with each bubble starting 0.01 seconds
			// after the one before.
			if( time < (animationTime + 0.3f + offsetTime)  )
				time = animationTime + 0.3f + offsetTime ;



			// Drop score is added now for the combo check; the score itself grows in the callback.
			scoreInfo.dropScore += dropBubbles[i].GetDropScore();

			StartCoroutine( dropBubbles[i].CoAnimationDrop( offsetTime , animationTime , position1 , position2 , new Point(x,y) , delegate(BubbleHandler handler, int _score) {

				scoreInfo.score += _score ;
                scoreInfo.dropComboPositions.Add( handler.transform.position);
				scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);

                scoreProgress.SetProgress( this.scoreInfo );
                Destroy(handler.gameObject);
			} ));

			offsetTime += 0.01f ;
		}

        returnTime(time) ;

	}

	//드롭 콤보 포인트//
	private IEnumerator CoDropComboAnimation( float delay ) {

		// Waits until the drops land, because the drop callbacks fill dropComboPositions.
		yield return new WaitForSeconds(delay);

        Vector3 position = this.GetComboPosition(scoreInfo.dropComboPositions);
		BubbleComboScoreHandler scoreWidget = Widget.Create<BubbleComboScoreHandler>() ;

		scoreWidget.transform.parent = this.transform.parent ;
		scoreWidget.transform.position = position + Vector3.back * 50 ;
		scoreWidget.name = "score" ;

		// dropCombo indexes the multiplier table; the caller runs this only when it is at least 0.
		int comboScore = scoreInfo.dropScore * scoreInfo.dropComboMultiple[scoreInfo.dropCombo] ;

		string[] comboText = {"GOOD!","GREAT!","COOL!","NICE!",	"AWESOME!","AMAZING!"} ;

		string comboMessage = string.Format("{0}\n{1}",comboScore , comboText[Random.Range(0,comboText.Length)] ) ;

		scoreWidget.SetData(comboMessage);	

		scoreInfo.score += comboScore ;
		scoreProgress.SetProgress( this.scoreInfo );
		this.scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);

	}

	//늑대 공격//
	private IEnumerator CoAttackWolf( ) {


		// Places wolfBubbleCount random-coloured Normal bubbles on vacant cells, removing each
		// chosen cell so none is used twice.
		List<Point> emptyPoints = grid.GetVacantPoints();
		List<Point> aniPoints = new List<Point>();

		for( int i = 0 ; i < currentLevel.clearCondition.wolfBubbleCount ; i ++ ) {
			int index = Random.Range(0,emptyPoints.Count - 1) ;

			Point temp = emptyPoints[index] ;

			aniPoints.Add(temp);

			Data.Bubble newBubble = new Data.Bubble();
			newBubble.x = temp.x ;
			newBubble.y = temp.y ;
			newBubble.t = (int)BubbleType.Normal ;
			newBubble.c = (int)BubbleColor.random ;
			emptyPoints.RemoveAt(index) ;

			grid.Create(newBubble , currentLevel.boardCondition.color);
		}

        // Each new bubble flies in from dropPosition over 0.5 seconds, and smoke plays on all of
        // them when the sequence ends.
        Sequence seq = new Sequence(new SequenceParms().OnComplete(delegate() {
            for( int i =0 ; i< aniPoints.Count ; i ++ )
            {
                BubbleHandler handler = grid.Get(aniPoints[i] );
                handler.PlaySmoke();
            }
        }));

		SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_wolf", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);

		for( int i = 0 ; i < aniPoints.Count ; i ++ ) {
			BubbleHandler handler = grid.Get(aniPoints[i] );

			seq.Insert(0,HOTween.From( handler.gameObject.transform , 0.5f , new TweenParms().Prop("position" , dropPosition.transform.position ) ));

		}

		seq.Play();

		BubbleHandler wolf = grid.GetWolf() ;
		if( wolf != null )
			wolf.WolfAttack() ;


		// Waits slightly longer than the 0.5 second fly-in.
		yield return new WaitForSeconds(0.6f);
	}

	//클리어 처리//
	private IEnumerator CoClearAnimation() {
		//모든 블럭 드롭 처리//
		grid.SetAllDropState();
		// Every remaining bubble drops in clear mode, so it scores but does not count toward the
		// mission.
		yield return StartCoroutine( CoDropBubble(delegate(float _returnDropTime){
        }, true) );

		if( shooter != null ) {
			GameObject.Destroy( shooter.gameObject );
			shooter = null ;
		}
		
		if( nextShooter != null ) { 
			GameObject.Destroy( nextShooter.gameObject );
			nextShooter = null ;
		}

		yield return new WaitForSeconds(0.011f);

		this.bunnyAnimator.loop = false ;
		this.bunnyAnimator.AnimationName = "bonus-time_start";

		// One bonus bubble per unused move, spawned 0.1 seconds apart, with the counter reported
		// down to 0; 3 moves left reports 2, 1, 0. Only the last animation is awaited.
		for( int i =  remainCount ; i > 0 ; i -- ){
			
			Data.Bubble newBubble = new Data.Bubble();
			newBubble.x = 0 ;
			newBubble.y = 0 ;
			newBubble.c = currentLevel.boardCondition.color[Random.Range(0,currentLevel.boardCondition.color.Length)] ;
			newBubble.t = (int)BubbleType.Normal ;

			BubbleHandler clearBubble = Widget.Create<BubbleHandler>();
			clearBubble.transform.parent = this.transform ;
			clearBubble.transform.position = nextPosition.transform.position ;
			clearBubble.transform.localScale = Vector3.one * Coordinate.sizeX ;
			clearBubble.name = "clearbubble" ;

			clearBubble.SetData( newBubble , false) ;
			
			// Tracked so InitClearBubbles can remove any still present on the next load.
			clearBubbles.Add( clearBubble );

			onClearRemainCount(i - 1 ) ;

			if( i == 1 ) { 
				//마지막 코루틴//
				yield return StartCoroutine( clearBubble.CoClearAnimation(delegate(BubbleHandler handler, int _score) {


					scoreInfo.score += _score ;
					scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);
					scoreProgress.SetProgress( this.scoreInfo );
					Destroy(handler.gameObject);


				}) ) ;
			}
			else {
				StartCoroutine( clearBubble.CoClearAnimation(delegate(BubbleHandler handler, int _score) {


					scoreInfo.score += _score ;
					scoreText.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}",scoreInfo.score);
					scoreProgress.SetProgress( this.scoreInfo );
					Destroy(handler.gameObject);


				} ) ) ;
			}


			yield return new WaitForSeconds(0.1f);
		}
	}


	private bool IsSpecialBubble( int type ) {
		// Lightning, Firecracker and Fire are the special types; Rainbow is not one of them.
		if( type == (int)BubbleType.Lightning || type == (int)BubbleType.Firecracker || type == (int)BubbleType.Fire ) 
			return true ;

		return false ;
	}


	private List<BubbleHandler> GetSpecialBubbles() {
		List<BubbleHandler> temp = new List<BubbleHandler>() ;

		if( moveShooter != null && this.IsSpecialBubble(this.moveShooter.bubbleInfo.t) ) {
			temp.Add( moveShooter ) ;
		}


		List<Point> points = Coordinate.GetNeighborPoints( this.parkingStateInfo.destPoint);

		for( int i = 0 ; i < points.Count ; i ++ ) {
			BubbleHandler findBubble = grid.Get(points[i]);
			if( findBubble != null && IsSpecialBubble(findBubble.bubbleInfo.t) ) {
				temp.Add( findBubble ) ;
			}
		}

		return temp ;

	}

	private bool IsSpikeBubble() {
		// Only a landed bubble still in None state (not matched, clouded or special) can be
		// spiked. A Spike or SpikeEnable bubble next to it gives it Spike state.
		if( moveShooter == null || moveShooter.state != BubbleState.None )
			return false ;

		List<Point> points = Coordinate.GetNeighborPoints( this.parkingStateInfo.destPoint);
		
		for( int i = 0 ; i < points.Count ; i ++ ) {
			BubbleHandler findBubble = grid.Get(points[i]);
			if( findBubble != null ) {
				if( findBubble.bubbleInfo.t == (int)BubbleType.Spike || findBubble.bubbleInfo.t == (int)BubbleType.SpikeEnable ) {
					moveShooter.state = BubbleState.Spike ;
					return true;
				}
			}
		}
		
		return false ;
	}

	private void SetIceBubble( List<BubbleHandler> matchBubbles ) {
		Debugger.Assert( matchBubbles != null , "SetIceBubble matchBubbles != null"  );

		bool soundPlay = false ;

		for( int i = 0 ; i < matchBubbles.Count ; i ++ ) {
			List<Point> points = Coordinate.GetNeighborPoints( new Point( matchBubbles[i].bubbleInfo.x , matchBubbles[i].bubbleInfo.y) );
			for( int j = 0 ; j < points.Count ; j ++ ) {
				BubbleHandler iceBubble = grid.Get(points[j]) ;
				// Ice already marked Match by a rainbow is skipped, and the ice sound plays at
				// most once per call.
				if( iceBubble!= null && iceBubble.bubbleInfo.t == (int)BubbleType.Ice && iceBubble.state != BubbleState.Match) {

					if( !soundPlay ) {
						SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_ice", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);
						soundPlay = true ;
					}


					Data.Bubble newData = iceBubble.bubbleInfo;
					newData.t = (int)BubbleType.Normal ;
					newData.c = matchBubbles[i].bubbleInfo.c ;

					// Ice beside a matched carrot gets a random colour value from 0 to 3 instead.
					if(matchBubbles[i].bubbleInfo.t == (int)BubbleType.Carrot){ 
						newData.c = Random.Range(0,4);
					}

					iceBubble.SetData( newData , true ) ;
				}
			}
		}
	}


	//체인지 버블 관련 처리//
	private IEnumerator CoSetChangeBubble( System.Action<float> returnTime ) {
		// Morph bubbles get a random palette colour, and spike bubbles flip between enabled and
		// disabled. The data changes right away; the sequence only shrinks each Morph inner sprite
		// for 0.2 seconds and grows it back in 0.1, so 0.3 is reported.
		List<BubbleHandler> changeBubbles = grid.GetChangeBubbles();

        if( changeBubbles.Count <= 0 )
        {
            returnTime(0) ;
            yield break;
        }
            

		Sequence seq = new Sequence(new SequenceParms());

		for( int i = 0 ; i < changeBubbles.Count ; i ++ ) {
			if( changeBubbles[i].bubbleInfo.t == (int)BubbleType.Morph ) {
				seq.Insert(0 , HOTween.To( changeBubbles[i].bubbleIn.transform , 0.2f , new TweenParms().Prop("localScale", Vector3.zero)));
			}
		}
			

		for( int i = 0 ; i < changeBubbles.Count ; i ++ ) {
			Data.Bubble newData = changeBubbles[i].bubbleInfo;

			if( changeBubbles[i].bubbleInfo.t == (int)BubbleType.Morph ) {
				newData.c = currentLevel.boardCondition.color[Random.Range(0,currentLevel.boardCondition.color.Length)] ;
			}
			else if( changeBubbles[i].bubbleInfo.t == (int)BubbleType.SpikeEnable ) {
				newData.t = (int)BubbleType.SpikeDisable ;
			}
			else if( changeBubbles[i].bubbleInfo.t == (int)BubbleType.SpikeDisable ) {
				newData.t = (int)BubbleType.SpikeEnable ;
			}

			changeBubbles[i].SetData( newData, false) ;

			if( changeBubbles[i].bubbleInfo.t == (int)BubbleType.Morph ) {
				seq.Insert(0.2f , HOTween.To( changeBubbles[i].bubbleIn.transform , 0.1f , new TweenParms().Prop("localScale", Vector3.one)));
			}
        }

		seq.Play();

        if( returnTime != null ) 
            returnTime.Invoke(0.3f);
        
	}

	/// <summary>
	/// Swaps GhostLink and GhostAlways. New GhostLink bubbles fade up to opaque and new GhostAlways
	/// bubbles fade down to partial alpha, both over 0.3 seconds from offestTime, and offestTime +
	/// 0.3 is reported.
	/// </summary>
	private IEnumerator CoSetGhostBubble( float offestTime , System.Action<float> returnTime ) {
		List<BubbleHandler> ghostBubbles = grid.GetGhostBubbles();

        if( ghostBubbles.Count <= 0 )
        {
            returnTime(0) ;
            yield break;
        }

		Sequence seq = new Sequence(new SequenceParms());
		
		for( int i = 0 ; i < ghostBubbles.Count ; i ++ ) {
			
			Data.Bubble newData = ghostBubbles[i].bubbleInfo;
			
			if( ghostBubbles[i].bubbleInfo.t == (int)BubbleType.GhostLink ) {
				newData.t = (int)BubbleType.GhostAlways ;
			}
			else if( ghostBubbles[i].bubbleInfo.t == (int)BubbleType.GhostAlways ) {
				newData.t = (int)BubbleType.GhostLink ;
			}
			
			ghostBubbles[i].SetData( newData , false ) ;
			
			if( ghostBubbles[i].bubbleInfo.t == (int)BubbleType.GhostLink) {

				ghostBubbles[i].sprite.color = new Color( 1 , 1 , 1 ,0.47058823529411764705882352941176f ) ;
				seq.Insert(offestTime, HOTween.To( ghostBubbles[i].sprite , 0.3f , new TweenParms().Prop("color", new Color(1 ,1 ,1 ,1))));
			}
			else if( ghostBubbles[i].bubbleInfo.t == (int)BubbleType.GhostAlways ) {

				ghostBubbles[i].sprite.color = new Color( 1 , 1 , 1 , 1 ) ;
				seq.Insert(offestTime, HOTween.To( ghostBubbles[i].sprite , 0.3f , new TweenParms().Prop("color", new Color(1 ,1 ,1 ,0.47058823529411764705882352941176f))));
			}
		}		
		
		seq.Play();

        if( returnTime != null ) 
            returnTime.Invoke(offestTime + 0.3f);
        
	}

	//방향 관련 표시//
	private void DirectionActive( bool isActive ) {
		// Repainting is skipped when the guide is shown again with the same colour step as last
		// time; hiding always runs.
		if( this.directionCount == this.prevDirectionCount && isActive )
			return ;

		prevDirectionCount = this.directionCount ;

		for( int i = 0 ; i < directions.Count ; i ++ ) {
			if( shooter.bubbleInfo.t == (int)BubbleType.Lightning ) {
				this.directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-thunder" ;
			}
			else if( shooter.bubbleInfo.t == (int)BubbleType.Firecracker ) {
				this.directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-fire-cracker" ;
			}
			else if( shooter.bubbleInfo.t == (int)BubbleType.Fire ) {
				this.directions[i].GetComponent<tk2dSprite>().spriteName = "dots_guide-fire" ;
			}
			else if( shooter.bubbleInfo.t == (int)BubbleType.Rainbow ) {
				if( this.isFullGuide )
					this.directions[i].GetComponent<tk2dSprite>().spriteName = superGuideRainbowSpriteNames[ Mathf.Abs( i - this.directionCount ) % superGuideRainbowSpriteNames.Length ] ;
				else 
					this.directions[i].GetComponent<tk2dSprite>().spriteName = rainbowSpriteNames[ Mathf.Abs( i - this.directionCount ) % rainbowSpriteNames.Length] ;
			}
			else {
				// Normal bubbles use their colour value as the index, and other types show the
				// plain guide sprite.
				if( this.isFullGuide )
					this.directions[i].GetComponent<tk2dSprite>().spriteName = shooter.bubbleInfo.t == (int)BubbleType.Normal ? superGuideSpriteNames[ shooter.bubbleInfo.c ] : "guide" ;
				else
					this.directions[i].GetComponent<tk2dSprite>().spriteName = shooter.bubbleInfo.t == (int)BubbleType.Normal ? normalSpriteNames[ shooter.bubbleInfo.c ] : "guide" ;
			}


			this.directions[i].gameObject.SetActive(isActive) ;
		}
	}

	//슈터 방향 관련//
	private void SetShooterDirection( Vector3 touchPos , Vector3 startPos ) {
		float lookAtAngle = Mathf.Rad2Deg * Mathf.Atan2(touchPos.y - startPos.y, touchPos.x - startPos.x);

		// The angle in degrees, truncated to one decimal place.
		lookAtAngle = (int)(lookAtAngle * 10) / 10.0f ;

		// Aims within 10 degrees of horizontal on either side are forced to 10 or 170, so -5
		// becomes 10 and -175 becomes 170. Only angles between -170 and -10 are rejected, leaving
		// the last direction in place.
		if( Mathf.Abs(lookAtAngle) < 10 )
			lookAtAngle = 10 ;

		if( Mathf.Abs(lookAtAngle) > 170 )
			lookAtAngle = 170 ;

		if( lookAtAngle < 0 ) 
			return ;
		
		shooterDirection = new Vector3( Mathf.Cos( Mathf.Deg2Rad * lookAtAngle ) , Mathf.Sin( Mathf.Deg2Rad * lookAtAngle ) , 0 ) ;		
		// The rotation is the angle minus 90, so straight up (90) gives 0.
		this.shooterObj.transform.transform.localRotation = Quaternion.Euler(0,0,lookAtAngle - 90);
	}


	//슈터 이동 루트 및 목적지 체크//
	private void SetDestPosition(){
		reflectCount = 0 ;
		this.movePaths.Clear();
		this.moveDirections.Clear();

		Vector3 temp = shooter.transform.position ;
		Vector3 direction = shooterDirection ;
		
		List<Point> pathPoints = new List<Point>();

		while( true ) {
			// Marches in half-row steps from the shooter along the aim.
			Vector3 nextPosition = temp + direction * Coordinate.sizeY / 2 ;
			bool isDest = false ;
			
			// Reaching the grid's origin height minus half a row ends the trace.
			if( this.grid.gameObject.transform.position.y - Coordinate.sizeY/2 <= temp.y ) {
				isDest = true ;
			}
			else {
				// Each wall is a vertical line. A crossing that differs from the current point,
				// and is not the zero vector the code treats as no crossing, moves the step onto
				// the wall and mirrors the direction in x.
				Vector3 moveL = Coordinate.GetIntersectPoint(temp, nextPosition, new Vector3(minX, -10, 0), new Vector3(minX, 200, 0));
				Vector3 moveR = Coordinate.GetIntersectPoint(temp, nextPosition, new Vector3(maxX, -10, 0), new Vector3(maxX, 200, 0));


				if(temp != moveL && moveL != Vector3.zero ) {
					//현재 위치와 이동 위치의 선분 고차 방정식 이용 벽과 충돌체크//
					if( this.IsCollidingBubble(temp,nextPosition) )
						isDest = true ;
					
					nextPosition = moveL;
					direction = Vector3.Reflect(direction, new Vector3(1, 0, 0).normalized);
					reflectCount ++ ;
					
				}
				else if( temp != moveR && moveR != Vector3.zero ) {
					//현재 위치와 이동 위치의 선분 고차 방정식 이용 벽과 충돌체크//
					if( this.IsCollidingBubble(temp,nextPosition ) )
						isDest = true ;
					
					
					nextPosition = moveR;
					direction = Vector3.Reflect(direction, new Vector3(1, 0, 0).normalized);
					reflectCount ++ ;

					
				}

				//현재 위치와 이동 위치의 선분 고차 방정식 이용 버블과 충돌체크//
				if( this.IsCollidingBubble(temp,nextPosition ) )
					isDest = true ;
				
			}
			
			// On arrival, or after 20 bounces, the path is walked back to the newest point whose
			// cell is empty or GhostAlways, and that cell becomes destPoint. Later points are cut
			// so the bubble stops there. destPosition is that cell's world position plus half a
			// row along the final direction.
			if( isDest == true || reflectCount > 20 ) {
				for( int i = movePaths.Count -1 ; i >= 0 ; i -- ) {
					
					if( this.grid.Get(pathPoints[i]) == null || grid.Get(pathPoints[i]).bubbleInfo.t == (int)BubbleType.GhostAlways ) {
						this.parkingStateInfo.destPoint = pathPoints[i] ;
						break ;
					}
					
					moveDirections.RemoveAt(i) ;
					movePaths.RemoveAt(i) ;
				}
				
				//조정된 부분으로 목적지 재설정//
				this.parkingStateInfo.destPosition = this.grid.transform.position + Coordinate.PuzzleToWorld(this.parkingStateInfo.destPoint) 
					+ direction * (Coordinate.sizeY/2);

		

				break ;
			}
			
			temp = nextPosition;
			movePaths.Add(temp);
			moveDirections.Add(direction);

			// Each point's cell is clamped into its row: even rows allow x up to width - 1 and odd
			// rows up to width - 2. With width 11, an odd-row x of 10 becomes 9.
			Point point = Coordinate.WorldToPuzzle(this.grid.transform.InverseTransformPoint(temp));
			
			if( point.x < 0 ) point.x = 0 ;
			
			if( point.y % 2 == 0 && point.x > Coordinate.width - 1 )
				point.x = Coordinate.width - 1 ;
			
			if( point.y % 2 != 0 && point.x > Coordinate.width - 2 )
				point.x = Coordinate.width - 2 ;
			
			
			pathPoints.Add( point );
		}
	}

	//방향 화살표 이동 및 라인 최대치 체크//
	private void DirectionMove() {

		// offset runs from 0 to just over 1 in steps of 0.04, then wraps. Each wrap with a rainbow
		// shooter moves its colour cycle on.
		if( this.offset > 1f) {
			this.offset = 0f ;

			if( shooter.bubbleInfo.t == (int)BubbleType.Rainbow )
				this.directionCount ++ ;
		}
		else 
			this.offset += 0.04f ;
		

		var vector = Vector3.Normalize(shooterDirection);
		// Dots are 2/3 of a unit apart, and all are shifted forward by offset along the aim.
		vector *= 0.6666667f;

		var start = shooter.gameObject.transform.position + vector * offset + Vector3.forward * 5 ;
		bool isReflected = false;
		// A local count of wall bounces for the dots, separate from the field used when tracing
		// the flight.
		int reflectCount = 0 ;
		bool isLengthOver = false ;



		for( int i = 0 ; i < directions.Count ; i ++ ) {
			var end = start + vector;
			
			// A dot above the grid's origin plus one row ends the guide.
			if( this.grid.gameObject.transform.position.y + Coordinate.sizeY < end.y ) {
				isLengthOver = true ;
			}
			else {
				// Crossing a wall moves the start onto the wall and mirrors the end point across
				// it; with minX -5, an end at -5.4 becomes -4.6.
				if (end.x < minX) {
					if( this.IsCollidingBubble(start , end) ) {
						// On a hit, the dot before this one and every later dot except the first
						// are moved onto the first dot, which hides the rest of the line.
						for( int j = i - 1 ; j < directions.Count ; j ++ ) {
							if( j > 0 ) {
								directions[j].transform.localPosition = directions[0].transform.localPosition ;
							}
						}
						return ;
					}
					
					start = Coordinate.GetIntersectPoint(start, end, new Vector3(minX, -100, 0), new Vector3(minX, 200, 0));
					var realEnd = end;
					realEnd.x = minX + (minX - end.x);
					end = realEnd;
					vector = Vector3.Reflect(vector, new Vector3(1, 0, 0).normalized);
					isReflected = true;
				}
				else if (end.x > maxX) {
					if( this.IsCollidingBubble(start , end) ) {
						for( int j = i - 1 ; j < directions.Count ; j ++ ) {
							if( j > 0 ) {
								directions[j].transform.localPosition = directions[0].transform.localPosition ;
							}
						}
						return ;
					}
					
					start = Coordinate.GetIntersectPoint(start, end, new Vector3(maxX, -100, 0), new Vector3(maxX, 200, 0));
					var realEnd = end;
					realEnd.x = maxX - (end.x - maxX);
					end = realEnd;
					vector = Vector3.Reflect(vector, new Vector3(1, 0, 0).normalized);
					isReflected = true;
				}
				
				if( this.IsCollidingBubble(start , end) ) {
					for( int j = i - 1 ; j < directions.Count ; j ++ ) {
						if( j > 0 ) {
							directions[j].transform.localPosition = directions[0].transform.localPosition ;
						}
					}
					return ;
				}

			}
			
			// isReflected stays set, so after the first bounce every dot adds one. Without the
			// super guide the line ends after 3 dots, counting from the one that bounced.
			if (isReflected) {
				reflectCount ++ ; 
			}

			if( !isFullGuide && reflectCount > 3 || isLengthOver ) {
				for( int j = i - 1 ; j < directions.Count ; j ++ ) {
					if( j > 0 ) {
						directions[j].transform.localPosition = directions[0].transform.localPosition ;
					}
				}
				return ;
			}
			
			directions[i].transform.position = end;
			start = end;
		}
	}

	private bool IsCollidingBubble( Vector3 startPos , Vector3 endPos ) {
		return this.grid.IsCollidingBubble( startPos , endPos) ;
	}

	private BubbleHandler GetCollidingBumper( Vector3 startPos , Vector3 endPos ) {
		return this.grid.GetCollidingBumper( startPos , endPos ) ;
	}

    public BubbleHandler GetGridPointGameObject(Point point)
    {
        return grid.Get(point);
    }

	public void GameStart() {
		shooterState = ShooterState.Stay ;
	}

	/// <summary>
	/// Adds 10 moves and shows both shooters again, since GenerateShooter may have hidden them when
	/// moves ran out.
	/// </summary>
	public void AddMove() {
		if( this.shooterState != ShooterState.None )
			return ;

		remainCount = remainCount + 10 ;

		onRemainCount( remainCount ) ;
		shooterState = ShooterState.Stay ;
		shooter.gameObject.SetActive(true) ;
		nextShooter.gameObject.SetActive(true) ;
	}

	public void BallChange() {
		if( this.shooterState != ShooterState.None || ballChangeState != BallChangeState.None )
			return ;

		// With fewer than 2 moves the next bubble is hidden, so there is nothing to swap in.
		if( remainCount < 2 )
			return ;


		SingletonMonoBehaviour<SoundManager>.Instance.Play("bubble_switch", SingletonMonoBehaviour<Director>.Instance.volumeRate, 1f, false);

		// The type and combo flag stay with the current slot. The bubble shows as Normal during
		// the swap, and on completion the new current bubble takes the saved type. Swapping a Fire
		// shooter with a blue next leaves a Fire-type current and the old shooter, now Normal in
		// its own colour, as next.
		int t = shooter.bubbleInfo.t ;
		shooter.bubbleInfo.t = (int)BubbleType.Normal ;
		bool isCombo = shooter.isComboBubble ;
		shooter.isComboBubble = false ;
		shooter.SetData(shooter.bubbleInfo , false);



		ballChangeState = BallChangeState.Change ;

		var temp = shooter ;
		shooter = nextShooter ;
		nextShooter = temp ;



		Sequence shootSequence = new Sequence(new SequenceParms()
		                                      .OnComplete(delegate()
		            {
			shooter.transform.position = currentPosition.transform.position ;
			nextShooter.transform.position = nextPosition.transform.position ;

			shooter.bubbleInfo.t = t ;
			shooter.isComboBubble = isCombo ;
			shooter.SetData(shooter.bubbleInfo , false);

			ballChangeState = BallChangeState.None ;
			
		})
		                                      );
		
		Vector3[] temp2 = new Vector3[3] {
				nextPosition.transform.position,
				changePathPosition.transform.position,
				currentPosition.transform.position,
		};


		
		// The new current travels the same curve as a promotion. Meanwhile the new next shrinks,
		// jumps to nextPosition at 0.15 seconds, and grows back over 0.15.
		shootSequence.Insert(0 ,
		                     HOTween.To( shooter.gameObject.transform , 0.3f , new TweenParms()
		           .Prop("position", new PlugVector3Path(temp2 , PathType.Curved) )));

		
		shootSequence.Insert(0 , HOTween.To( nextShooter.gameObject.transform , 0.15f , new TweenParms()
		                                    .Prop("localScale", Vector3.zero )));

		
		shootSequence.Insert(0.15f , HOTween.To( nextShooter.gameObject.transform , 0f , new TweenParms()
		                                        .Prop("position", nextPosition.transform.position ) ));

		
		shootSequence.Insert(0.15f , HOTween.To( nextShooter.gameObject.transform , 0.15f , new TweenParms()
		                                        .Prop("localScale", new Vector3(Coordinate.sizeX , Coordinate.sizeX , Coordinate.sizeX) )));
		
		shootSequence.Play() ;
	}

	public void BallNormal() {

		// Item calls apply only between shots. Each one replaces the shooter's type and leaves the
		// state at Stay.
		if( this.shooterState != ShooterState.None )
			return ;
		
		shooterState = ShooterState.None;
		
		Data.Bubble temp = shooter.bubbleInfo;
		temp.t = (int)BubbleType.Normal ;
		shooter.SetData( temp ,false) ;
        shooterState = ShooterState.Stay;
        
	}

	public void BallHorizontal() {
		if( this.shooterState != ShooterState.None )
			return ;
		
		this.shooterState = ShooterState.None;
		
		Data.Bubble temp = shooter.bubbleInfo;
		temp.t = (int)BubbleType.Lightning ;
		shooter.SetData( temp,false ) ;
		
		this.shooterState = ShooterState.Stay;
	}

	public void BallVertical() {
		if( this.shooterState != ShooterState.None )
			return ;
		
		this.shooterState = ShooterState.None;
		
		Data.Bubble temp = shooter.bubbleInfo;
		temp.t = (int)BubbleType.Firecracker ;
		shooter.SetData( temp ,false) ;
		
		this.shooterState = ShooterState.Stay;
	}

	public void BallFire() {
		if( this.shooterState != ShooterState.None )
			return ;

		this.shooterState = ShooterState.None;
		
		Data.Bubble temp = shooter.bubbleInfo;
		temp.t = (int)BubbleType.Fire ;
		shooter.SetData( temp ,false) ;

		this.shooterState = ShooterState.Stay;
	}

	public void BallRainbow() {
		if( this.shooterState != ShooterState.None )
			return ;


		this.shooterState = ShooterState.None;
		
		Data.Bubble temp = shooter.bubbleInfo;
		temp.t = (int)BubbleType.Rainbow ;
		shooter.SetData( temp  , false) ;
		
		this.shooterState = ShooterState.Stay;
	}

	public void FullGuide() {
		if( this.shooterState != ShooterState.None )
			return ;

		// Turns on the super guide; MouseTouch reports its use on the next drag.
		this.isFullGuide = true ;
		this.shooterState = ShooterState.Stay;

	}

	public void DisableFullGuide() {
		if( this.shooterState != ShooterState.None )
			return ;
		
		this.isFullGuide = false ;
		this.shooterState = ShooterState.Stay;
	}


	public int currentBubbleType() {
		// Returns 0 when there is no shooter, for example after the clear animation has destroyed
		// it.
		if( shooter == null )
			return 0 ; 

		return shooter.bubbleInfo.t ;
	}

    public bool IsCurrentComboBubble()
    {
        return shooter.isComboBubble ;
    }


	private void OnCompleteBunnyAnimator(Spine.AnimationState state , int trackIndex , int loopCount ) {
		// Compares the string form of the Spine state with animation names. happy returns to idle
		// after its second completed loop, aim_start moves to aim_idle, bonus-time_start to
		// bonus-time, and fail_combo to idle.
		if( state.ToString().Equals("happy") && loopCount == 2) {
			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "idle";
		}
		else if( state.ToString().Equals("aim_start")) { 
			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "aim_idle";
		}
		else if( state.ToString().Equals("bonus-time_start")) {
			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "bonus-time" ;
		}
		else if( state.ToString().Equals("fail_combo")) {
			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "idle";
		}
	}

	public void SetAimDisable() {
		// Cancels an aim in progress from outside, the same way that leaving the touch area does.
		if( this.directions[0].activeSelf ) {
			this.bunnyAnimator.loop = true ;
			this.bunnyAnimator.AnimationName = "idle";
			this.DirectionActive(false);
		}
	}
}
