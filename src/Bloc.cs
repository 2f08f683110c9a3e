/*
 * Stores a stacking block's half-size and explosive flag, tests whether it has left the visible
 * area, and reacts to 2D collisions. On each contact the two objects are ordered by layer, then
 * the layer pair picks the branch: a current block touching a stacked block or the base plays a
 * sound, may explode, asks GameScene1 for a new block and switches on gravity. Touching a
 * suspended object only drops the current block.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class Bloc : MonoBehaviour
{
    [FormerlySerializedAs("isBombe")]
    public bool isExplosive = false;
    
    public int size=1;
    public int timeValue=3;

    public int code = 1;
    /// <summary>
    /// Half-extents used by isOutside; setSizeWithRotation derives them from size.
    /// </summary>
    public float width2= 0.5f;
    public float height2=0.5f;
    

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public bool isCurrent = true;

    public bool isOutside()
    {
        Vector3 pos = this.gameObject.transform.localPosition;
        // Half of the allowed horizontal span, scaled by the camera zoom, e.g. deletex 1.5 and
        // orthographicSize 5 give w = 7.5.
        float w = MySingletonCenter.instance.deletex * MySingletonCenter.instance.camera.orthographicSize;// reference width
        // Outside once the whole block has passed either side edge, or its centre is below y 0.
        // With w 7.5 and width2 0.5, x = 8 gives 7.5 > 7.5, false, so it still counts as inside.
        return pos.x + width2 < -w || pos.x - width2 > w || pos.y < 0f;
    }

    public void setSizeWithRotation(bool a_rotated)
    {
        // Rotation swaps which axis carries the length, e.g. size 3 rotated gives width2 0.5 and
        // height2 1.5.
        if (a_rotated)
        {
            width2 = 0.5f;
            height2 = size * 0.5f ;
        }
        else
        {
            width2 = size * 0.5f;
            height2 = 0.5f;
        }
    }

    
    void OnCollisionEnter2D(Collision2D col)
    {
        GameObject g1, g2;
        // The lower layer number goes to g1, so each branch below checks only one order; on equal
        // layers the other object becomes g1.
        if (this.gameObject.layer < col.gameObject.layer)
        {
            g1 = this.gameObject;
            g2 = col.gameObject;
        }
        else
        {
            g2 = this.gameObject;
            g1 = col.gameObject;
        }

        if (g1.layer == GlobalGame.LAYER_CURRENT && g2.layer == GlobalGame.LAYER_BLOC)
        {
            ManagerAudio.instance.playStack();
            Bloc  blc = g1.GetComponent<Bloc>();
            // attention aux clics trop rapides
            if (blc.isCurrent)
            {
                if (blc.isExplosive)
                {
                    // exploser le bloc actuel 
                    // exploser le bloc d'en dessous
                    Bloc  blc2 = g2.GetComponent<Bloc>();
                    GameScene1.instance.explodeBloc(blc,99);
                    GameScene1.instance.explodeBloc(blc2,99);
                }
                
                //avertir le game manager
                GameScene1.instance.addNewBlocWithAdjustedPosition(false);
                // Gravity is switched on only after the next block is requested.
                g1.GetComponent<Rigidbody2D>().gravityScale = 1;
                 
                GameScene1.instance.updateHauteurAndScore();
                if (!GameScene1.instance.isPausedGame)
                    GameScene1.instance.updateCameraAndUnfitPileWithActionSpeed(0.3f, false);
            }
        }
        else if ((g1.layer == GlobalGame.LAYER_BLOC ||g1.layer == GlobalGame.LAYER_CURRENT )&& g2.layer == GlobalGame.LAYER_SOCLE)
        {
            Bloc blc = g1.GetComponent<Bloc>();
            if (blc.isCurrent)
            {

                ManagerAudio.instance.playStack();
                if (blc.isExplosive)
                {
                    // exploser le bloc actuel 
                    GameScene1.instance.explodeBloc(blc,99);
                }
                
                 GameScene1.instance.addNewBlocWithAdjustedPosition(false);
                 g1.GetComponent<Rigidbody2D>().gravityScale = 1;
                
            }
        }
        else if (g1.layer == GlobalGame.LAYER_BLOC && g2.layer == GlobalGame.LAYER_BLOC)
        {
            // on le laisse tomber . le tout va s'aligner normalement
        }
        else if ((g1.layer == GlobalGame.LAYER_BLOC || g1.layer == GlobalGame.LAYER_CURRENT )&& g2.layer == GlobalGame.LAYER_SUSPENDU)
        {
            Bloc blc = g1.GetComponent<Bloc>();
            if (blc.isCurrent)
            {
                Rigidbody2D rb = blc.GetComponent<Rigidbody2D>();
                // The sound plays only while gravity is still off, so later contacts after the
                // release stay silent.
                if (rb.gravityScale == 0)
                {
                    ManagerAudio.instance.playStack();
                }
                GameScene1.instance.isCurrentBlocFallingWithGravity = true;
                GameScene1.instance.stopCurrentEmitter();
                rb.gravityScale = 1;
            }
        }
        
    }
}
