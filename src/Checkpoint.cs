/*
 * Turns a trigger zone into a once-only checkpoint for the car. On the first "Car" entry after
 * init, it reports to CoreGameController according to its own tag: start, finish, or an ordinary
 * checkpoint that passes on its time increment. A goal crossed while driving also stops sound
 * effects, completes the level, plays the finish animations and then plays a crossing sound. init
 * re-arms the checkpoint and returns any goal animators to their idle states.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    private const string ANIM_GOAL_FLAG_TRIGGER = "goalFlagTrigger";

    [Tooltip("-1 to default to level checkpoint increment")]
    public string                       _CheckpointID;
    /// <summary>
    /// Passed as is to CoreGameController.checkpointReached by every checkpoint that is not handled
    /// as a start or a goal. The default is -1.
    /// </summary>
    public float                        _TimeInc = -1f;
    
    public Animator[]                   _GoalFlagAnimators;
    public Animator                     _GoalTextAnimator;
    public Animator[]                   _GoalFlameAnimators;

    /// <summary>
    /// Latch that makes each checkpoint report at most once between init calls, so a car that stays
    /// in the collider or enters it again does not report twice.
    /// </summary>
    private bool                        _CheckpointReached = false;

    /// <summary>
    /// Called for each checkpoint by CheckpointController.reset, so a level restart re-arms every
    /// checkpoint.
    /// </summary>
    public void init()
    {
        _CheckpointReached = false;
        initFinishAnims();
    }

    void Awake ()
    {
	
	}

    /// <summary>
    /// Only goal-tagged checkpoints touch their animators, so other checkpoints can leave the
    /// animator arrays empty and the text animator unset.
    /// </summary>
    private void initFinishAnims()
    {
        if (gameObject.tag == "Goal")
        {
            foreach (Animator anim in _GoalFlagAnimators)
            {
                anim.Play("GoalFlagCalm");
            }

            foreach (Animator anim in _GoalFlameAnimators)
            {
                anim.Play("GoalFlameIdle");
            }

            _GoalTextAnimator.Play("GoalTextIdle");
        }
    }

    /// <summary>
    /// Flags and text jump straight to their finish states through Play. The flames go through a
    /// trigger, so their own animator controller decides the transition.
    /// </summary>
    private void TriggerFinishAnims()
    {
        foreach (Animator anim in _GoalFlagAnimators)
        {
            anim.Play("GoalFlag");
        }

        foreach (Animator anim in _GoalFlameAnimators)
        {
            anim.SetTrigger("GoalFlameStartTrigger");
        }

        _GoalTextAnimator.Play("GoalText");
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Car")
        {
            // The latch is set before the tag checks, so a goal entered while not driving is still
            // used up until the next init.
            if(_CheckpointReached == false)
            {
                _CheckpointReached = true;

                // This is the checkpoint's own tag, not the colliding object's tag.
                if (tag == "Start")
                {
                    CoreGameController.getInstance().startCheckpointReached();
                }
                else if (tag == "Goal" && CoreGameController.getInstance().isDriving())
                {
                    // Sound effects are stopped before the level completes, and the crossing sound
                    // is played last so that this StopAllSfx call does not cut it off.
                    AudioManager.getInstance().StopAllSfx(false, null, true, true);
                    CoreGameController.getInstance().doLevelComplete(false);
                    TriggerFinishAnims();

                    AudioManager.getInstance().PlaySfx("ID_CHECKPOINT_CROSS", false, false, 0f, true, 1f);
                }
                else
                {
                    // Reached by any tag other than Start or Goal, and also by a goal entered
                    // while isDriving is false, which is then reported as an ordinary checkpoint.
                    CoreGameController.getInstance().checkpointReached(_TimeInc);
                }
            }
        }
    }

    public bool checkpointReached()
    {
        return _CheckpointReached;
    }
}
