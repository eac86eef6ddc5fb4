/*
 * Runs a match between the player's left side and a computer-controlled right side. The player's
 * buttons call SpawnHorse, SpawnTower or SpawnKing. Each spawns a left figure, triggers the
 * cooldown animation, disables the three button colliders, and schedules ResetButtons two seconds
 * later. StartGame starts the KingAI coroutine, which spawns a right figure every 3.5 s, drawn
 * from a shuffled bag of the three types. A score leads to a win through EndGame, which hides the
 * buttons, stops KingAI and sets gameEnded so that only one win event fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections;


public class ChessGame : MonoBehaviour {
    #region Properties
	public Spawner leftHorseSpawner;
    public Spawner leftTowerSpawner;
    public Spawner leftKingSpawner;

    public Spawner rightHorseSpawner;
    public Spawner rightTowerSpawner;
    public Spawner rightKingSpawner;

    public Collider2D horseButton;
    public Collider2D towerButton;
    public Collider2D kingButton;
    public Animator coolDownAnimator;
    public GameObject horseButtonBackground;
    public GameObject towerButtonBackground;
    public GameObject kingButtonBackground;

    /// <summary>
    /// Scores for each side. With the threshold at 1 in the scoring methods, the first point
    /// decides the game.
    /// </summary>
    private int mimpiScore;
    private int kingScore;

    private bool gameEnded;


    [System.Serializable]
    public class TriggerEvent : UnityEvent { }

    [SerializeField]
    [FormerlySerializedAs("onMimpiScores")]
    protected TriggerEvent m_onMimpiScores = new TriggerEvent();
    public TriggerEvent onMimpiScores { get { return m_onMimpiScores; } set { m_onMimpiScores = value; } }

    [SerializeField]
    [FormerlySerializedAs("onKingScores")]
    protected TriggerEvent m_onKingScores = new TriggerEvent();
    public TriggerEvent onKingScores { get { return m_onKingScores; } set { m_onKingScores = value; } }

    [SerializeField]
    [FormerlySerializedAs("onMimpiWins")]
    protected TriggerEvent m_onMimpiWins = new TriggerEvent();
    public TriggerEvent onMimpiWins { get { return m_onMimpiWins; } set { m_onMimpiWins = value; } }

    [FormerlySerializedAs("onKingWins")]
    [SerializeField]
    protected TriggerEvent m_onKingWins = new TriggerEvent();
    public TriggerEvent onKingWins { get { return m_onKingWins; } set { m_onKingWins = value; } }

    [FormerlySerializedAs("onCoolDownEnd")]
    [SerializeField]
    protected TriggerEvent m_onCoolDownEnd = new TriggerEvent();
    public TriggerEvent onCoolDownEnd { get { return m_onCoolDownEnd; } set { m_onCoolDownEnd = value; } }
    #endregion


    #region 
    /// <summary>
    /// A bag of type codes that is shuffled in place. lastArrayIndex is the next slot to draw from,
    /// and it is -1 before the first draw.
    /// </summary>
    private int[] figureIndex = new int[] { 0, 1, 2 }; // just for Randomizers.Shuffle()
    private int lastArrayIndex = -1;
    #endregion


    #region API
    public void StartGame() {
        // The coroutine is started by its string name, which is what lets StopCoroutine("KingAI")
        // in EndGame stop it.
        StartCoroutine("KingAI");
    }

    public void KingScores() {
        // Example: kingScore goes from 0 to 1, and 1 >= 1 calls KingWins. At this threshold
        // onKingScores never fires.
        kingScore++;
        if (kingScore >= 1)
            KingWins();
        else m_onKingScores.Invoke();
    }

    public void MimpiScores() {
        mimpiScore++;
        if (mimpiScore >= 1)
            MimpiWins();
        else m_onMimpiScores.Invoke();
    }

    public void KingWins() {
        // Only the first win counts. Later scores still raise the counters but cannot call EndGame
        // or raise a second win event.
        if (gameEnded) return;

        EndGame();
        m_onKingWins.Invoke();
    }

    public void MimpiWins() {
        if (gameEnded) return;

        EndGame();
        m_onMimpiWins.Invoke();
    }

    private void EndGame() {
        horseButton.gameObject.SetActive(false);
        towerButton.gameObject.SetActive(false);
        kingButton.gameObject.SetActive(false);

        StopCoroutine("KingAI");
        gameEnded = true;
    }

	public void SpawnHorse(){
		SpawnFigure(ChessFigure.ChessType.Horse, true);
        coolDownAnimator.SetTrigger("CoolDownTrigger"); 
	}
	
	public void SpawnTower(){
		SpawnFigure(ChessFigure.ChessType.Tower, true);
        coolDownAnimator.SetTrigger("CoolDownTrigger");
	}
	
	public void SpawnKing(){
		SpawnFigure(ChessFigure.ChessType.King, true);
        coolDownAnimator.SetTrigger("CoolDownTrigger");
	}

	/// <summary>
	/// Only left-side spawns start the button cooldown. AI spawns on the right leave the player's
	/// buttons alone.
	/// </summary>
	void SpawnFigure(ChessFigure.ChessType type, bool leftSide){
		if(leftSide){
			switch(type){
			case ChessFigure.ChessType.Horse:
				leftHorseSpawner.Spawn(true);
				break;
			case ChessFigure.ChessType.Tower:
				leftTowerSpawner.Spawn(true);
				break;
			case ChessFigure.ChessType.King:
				leftKingSpawner.Spawn(true);
				break;
			}
            horseButton.enabled = false;
            towerButton.enabled = false;
            kingButton.enabled = false;
            
	        // While the colliders are off, the buttons cannot spawn again. ResetButtons raises
	        // onCoolDownEnd before turning them back on.
	        Invoke("ResetButtons", 2f);
		}else{
			switch(type){
			case ChessFigure.ChessType.Horse:
				rightHorseSpawner.Spawn(true);
				break;
			case ChessFigure.ChessType.Tower:
				rightTowerSpawner.Spawn(true);
				break;
			case ChessFigure.ChessType.King:
				rightKingSpawner.Spawn(true);
				break;
			}
		}
	}

	/// <summary>
	/// Loops forever. The first spawn comes 3.5 s after StartGame, and only StopCoroutine in
	/// EndGame ends the loop.
	/// </summary>
	IEnumerator KingAI(){
		while(true){
            yield return new WaitForSeconds(3.5f);
            SpawnFigure(GetRandomFigure(), false);
		}
	}

	/// <summary>
	/// The bag is reshuffled once it is used up, so each run of three draws contains every type
	/// exactly once. Example: a shuffle gives {2,0,1}, which yields King, Horse, Tower; then
	/// lastArrayIndex reaches 3 and a reshuffle follows.
	/// </summary>
	ChessFigure.ChessType GetRandomFigure(){
        if (lastArrayIndex == -1 || lastArrayIndex >= figureIndex.Length) {
            Randomizers.Shuffle(figureIndex);
            lastArrayIndex = 0;
        }

        switch(figureIndex[lastArrayIndex++]){
		case 0:
			return ChessFigure.ChessType.Horse;
		case 1:
			return ChessFigure.ChessType.Tower;
		case 2:
			return ChessFigure.ChessType.King;
		default:
			return ChessFigure.ChessType.King;
		}
	}

	void ResetButtons(){
        m_onCoolDownEnd.Invoke();
        horseButton.enabled = true;
        towerButton.enabled = true;
        kingButton.enabled = true;
	}
    #endregion
}
