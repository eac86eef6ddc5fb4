/*
 * Resolves fights between figures in a rock-paper-scissors way: Tower beats King, King beats
 * Horse, Horse beats Tower, and equal types destroy each other. On a 2D collision, only the
 * left-side figure compares its type with the other figure's type and picks an outcome. Each
 * outcome sets animator triggers on both figures, disables the colliders of the figures that lose,
 * and schedules delayed calls by name: StopMovement, an effect, and RespawnMe. RespawnMe destroys
 * the figure's spawnable and re-enables its collider.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class ChessFigure : MonoBehaviour {
    #region Inspector
    public enum ChessType {
            Tower,
            King,
            Horse
    }



    public ChessType type;
    public Spawnable spawnable;
    public bool leftSide;
    public Animator figureAnimator;
    public Animator fallEffectAnimator;
    public Animator explodeEffectAnimator;

    public MovingObject movingObject;
    /// <summary>
    /// Cached in Awake. It is disabled when this figure dies so that it stops colliding during the
    /// death animation, and RespawnMe enables it again.
    /// </summary>
    private Collider2D collider;


    [System.Serializable]
    public class CharacterEvent : UnityEvent { }

    [SerializeField]
    [FormerlySerializedAs("onKillOponnent")]
    protected CharacterEvent m_onKillOponnent = new CharacterEvent();
    /// <summary>
    /// Raised on the winning figure. In KillMe the other figure's event fires, and in KillOponent
    /// this figure's event fires.
    /// </summary>
    public CharacterEvent onKillOponnent { get { return m_onKillOponnent; } set { m_onKillOponnent = value; } }

    [FormerlySerializedAs("onKillBoth")]
    [SerializeField]
    protected CharacterEvent m_onKillBoth = new CharacterEvent();
    /// <summary>
    /// Raised only on the left-side figure that handled the collision, never on its partner.
    /// </summary>
    public CharacterEvent onKillBoth { get { return m_onKillBoth; } set { m_onKillBoth = value; } }
    #endregion


    // Use this for initialization
    void Awake(){
        collider = GetComponent<Collider2D>();
    }
    
    /// <summary>
    /// A KillMe result means the other figure wins. For example, when this figure is a Horse and
    /// the other is a Tower, KillOponent runs and the Tower dies.
    /// </summary>
    public void FigureCollision(ChessFigure figure){
        if(type == ChessType.Tower){
            switch(figure.type){
            case ChessType.Tower:
                KillBoth(figure);
                break;
            case ChessType.King:
                KillOponent(figure);
                break;
            case ChessType.Horse:
                KillMe(figure);
                break;
            }
        }else if(type == ChessType.King){
            switch(figure.type){
            case ChessType.Tower:
                KillMe(figure);
                break;
            case ChessType.King:
                KillBoth(figure);
                break;
            case ChessType.Horse:
                KillOponent(figure);
                break;
            }
        }else if(type == ChessType.Horse){
            switch(figure.type){
            case ChessType.Tower:
                KillOponent (figure);
                break;
            case ChessType.King:
                KillMe (figure);
                break;
            case ChessType.Horse:
                KillBoth (figure);
                break;
            }
        }
    }


    void OnCollisionEnter2D(Collision2D collision){
        // Both figures in a collision receive this callback, but a right-side figure returns here,
        // so a collision between a left and a right figure is resolved only once.
        if(!leftSide){
            return;
        }
        ChessFigure figure = collision.collider.GetComponent<ChessFigure>();
        if(figure==null){
            return;
        }
        FigureCollision(figure);
    }


    /// <summary>
    /// Timeline for the loser: movement stops at 0.2 s, the fall effect plays at 0.5 s, and the
    /// respawn happens at 1.5 s.
    /// </summary>
    void KillMe(ChessFigure figure){
        Invoke("RespawnMe", 1.5f);
        figure.figureAnimator.SetTrigger("Kill");
        figureAnimator.SetTrigger("Death");
        Invoke("StopMovement", 0.2f);
        collider.enabled = false;
        Invoke("FallEffect", 0.5f);
        figure.onKillOponnent.Invoke();
    }

    void KillOponent(ChessFigure figure){
        figure.Invoke("RespawnMe", 1.5f);
        figureAnimator.SetTrigger("Kill");
        figure.figureAnimator.SetTrigger("Death");
        figure.Invoke("StopMovement", 0.2f);
        figure.collider.enabled = false;
        figure.Invoke("FallEffect", 0.5f);
        m_onKillOponnent.Invoke();
    }

    /// <summary>
    /// Both figures stop at 0.5 s and respawn at 2.0 s. Only this figure plays the explode effect
    /// at 0.2 s and raises onKillBoth.
    /// </summary>
    void KillBoth(ChessFigure figure){
        figure.Invoke("RespawnMe", 2.0f);
        figure.figureAnimator.SetTrigger("BothDeath");
        figure.collider.enabled = false;
        figure.Invoke("StopMovement", 0.5f); 
        Invoke("RespawnMe", 2.0f);
        figureAnimator.SetTrigger("BothDeath");
        collider.enabled = false;
        Invoke("StopMovement", 0.5f);
        Invoke("ExplodeEffect", 0.2f);
        m_onKillBoth.Invoke();
    }

    /// <summary>
    /// These methods are only called through Invoke with string names, so renaming any of them
    /// silently stops the scheduled call.
    /// </summary>
    void ExplodeEffect(){
        explodeEffectAnimator.SetTrigger("explode");
    }

    void FallEffect(){
        fallEffectAnimator.SetTrigger("effect");
    }

    void StopMovement(){
        movingObject.DeactivateMovement();
    }

    void RespawnMe(){
        spawnable.Destroy();
        collider.enabled = true;
    }
}
