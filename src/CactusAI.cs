/*
 * Wandering enemy driven by a random state machine. The trigger always fires, so each execution
 * step calls SwitchMoveState. Roughly once a second, that method advances the state by 1 to 3
 * places among Stay, Forward, Backward and SideMove, then runs the current state's move. Forward
 * and backward moves stay within 10 units of the recorded start z and flip direction at those
 * bounds. The side move heads toward the opposite edge lane.
 */
using UnityEngine;

using Tangent.Game;

public class CactusAI : AIAction
{
    private enum MoveState
    {
        Stay = 0,
        Forward,
        Backward,
        SideMove,
        /// <summary>
        /// end is only a count, used as the modulus when cycling through the states.
        /// </summary>
        end,
    }

    int goingToMoveX;
    float startPositionZ;
    float switchTime;
    MoveState curState = MoveState.Stay;

    protected override bool CheckExecutionTrigger()
    {
        return true;
    }

    protected override void OnExecution()
    {
        // Captures the start z lazily in case OnInit ran without an owner; a real start z of
        // exactly 0 is captured again on every step.
        if ( GetOwner() != null && startPositionZ == 0f )
        {
            startPositionZ = GetOwner().GetPosition().z;
        }
        SwitchMoveState();
    }

    protected override void OnInit()
    {
        goingToMoveX = CalcMovePositionX();
        if ( GetOwner() != null )
        {
            startPositionZ = GetOwner().GetPosition().z;
        }
        switchTime = 0f;
    }

    int CalcMovePositionX()
    {
        if ( GetOwner() == null )
            return 0;

        float x = GetOwner().GetPosition().x;
        // At or left of -1 the offset is +2, and at or right of 2 it is -1; in between, the
        // previous offset is kept, which starts at 0.
        if ( x <= -1 )
        {
            return 2;
        }
        else if ( x >= 2 )
        {
            return -1;
        }

        return goingToMoveX;
    }
    void ForwardMove()
    {     
        // Forward walks toward -z. More than 10 units past the start, it flips to Backward without
        // moving on this step.
        if(startPositionZ - 10 > GetOwner().GetPosition().z)
        {
            curState = MoveState.Backward;
            return;
        }

        GetOwner().PlayAnimation( ATAnimation.Move );
        // The target is reset 3.75 units ahead on every step, so the walk continues for as long as
        // the state lasts.
        GetOwner().Move( GetOwner().GetPosition() + Vector3.back * 3.75f, Vector3.back, GetOwner().GetSpeed() );
    }
    void BackwardMove()
    {
        if ( startPositionZ + 10 < GetOwner().GetPosition().z )
        {
            curState = MoveState.Forward;
            return;
        }

        GetOwner().PlayAnimation( ATAnimation.Move );
        GetOwner().Move( GetOwner().GetPosition() + Vector3.forward * 3.75f, Vector3.forward, GetOwner().GetSpeed() );
    }
    void HorizontalMove()
    {
        goingToMoveX = CalcMovePositionX();

        Vector3 forward = Vector3.right * goingToMoveX;
        GetOwner().PlayAnimation( ATAnimation.Move );
        // Side moves run at half speed and face a shortened left or right vector; with an offset
        // of 0 they target the current position and face left.
        GetOwner().Move( GetOwner().GetPosition() + forward, 
            forward.x > 0 ? Vector3.right * 0.3f : Vector3.left * 0.3f, GetOwner().GetSpeed() * 0.5f );
    }

    void Stay()
    {
        GetOwner().Turn( Vector3.back );
        GetOwner().StopMove();
        GetOwner().PlayAnimation( ATAnimation.Idle );
    }

    void SwitchMoveState()
    {
        // Adds the frame time on each call, so the one-second switch is measured in game frames
        // between calls.
        switchTime += Time.deltaTime;
        if( switchTime > 1f )
        {
            // The integer Range excludes 4, so the step is 1 to 3 and the state always changes.
            // For example, SideMove (3) plus 2 gives 5 % 4 = 1, which is Forward.
            int t = UnityEngine.Random.Range(1, 4);
            int s = (int) curState;
            s = (s + t) % (int) MoveState.end;
            curState = (MoveState) s;
            switchTime = 0f;
        }      

        switch ( curState )
        {
           case MoveState.Stay : Stay(); break;
           case MoveState.Forward: ForwardMove(); break;
           case MoveState.SideMove: HorizontalMove(); break;
           case MoveState.Backward: BackwardMove(); break;
        }
    }

}
