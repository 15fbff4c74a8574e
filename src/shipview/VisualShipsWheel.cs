/*
 * Visual and gameplay effect of a crew member manning the ship's wheel. Init must run first: it
 * finds ActiveIndicator and its TurnPivot child, sets the indicator to zero scale and caches the
 * settings. In battle, WorkStart applies the manned maneuverability values plus the member's skill
 * adjustments, pops the indicator in with an elastic tween and starts turning the pivot. WorkStop
 * restores the base maneuverability in battle, and in every mode shrinks the indicator and stops
 * the turning.
 */
namespace shipview
{
    using UnityEngine;

    public class VisualShipsWheel : MonoBehaviour
    {
        private ShipViewSettings settings;
        private GameObject activeIndicator;
        private GameObject turnPivot;
        private float currentAngle;

        public void Init()
        {
            this.activeIndicator = EvbeDex.Find.ChildByName(this, "ActiveIndicator");
            this.activeIndicator.transform.localScale = Vector3.zero;
            this.turnPivot = EvbeDex.Find.ChildByName(this.activeIndicator.transform, "TurnPivot");
            this.settings = ShipViewSettings.Instance;
        }

        public void WorkStart(CrewMember member)
        {
            member.workForward = Vector3.right;
            member.workAnimation = CrewAnimationState.Repair;

            if (ShipViewMode.IsInBattle())
            {
                float playerManeuverability = this.settings.playerManeuverabilityShipsWheelManned + member.skillPlayerManeuverabilityAdjust;
                float enemyManeuverability = this.settings.enemyManeuverabilityShipsWheelManned + member.skillEnemyManeuverabilityAdjust;
                EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.SetManeuverability(playerManeuverability, enemyManeuverability);
                // Cancelling first keeps a shrink tween still running from WorkStop from fighting
                // the grow tween.
                LeanTween.cancel(this.activeIndicator);
                LeanTween.scale(this.activeIndicator, Vector3.one, 0.6f).setEaseOutElastic();
                this.currentAngle = 0.0f;
                this.TurnWheelRandomly();
            }
        }

        public void WorkStop(CrewMember member)
        {
            if (ShipViewMode.IsInBattle())
            {
                EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.SetManeuverability(this.settings.playerManeuverability, this.settings.enemyManeuverability);
            }

            LeanTween.cancel(this.activeIndicator);
            LeanTween.scale(this.activeIndicator, Vector3.zero, 0.3f);
            LeanTween.cancel(this.turnPivot);
        }

        private void TurnWheelRandomly()
        {
            float duration = UnityEngine.Random.Range(1.4f, 3.2f);
            // The target is currentAngle plus up to 179 degrees either way, reached over 1.4 to
            // 3.2 seconds. The completion callback starts the next turn, so the loop continues
            // until WorkStop cancels the pivot's tweens.
            float targetAngle = this.currentAngle + UnityEngine.Random.Range(-179.0f, 179.0f);
            LeanTween.rotateZ(this.turnPivot, targetAngle, duration).setEaseInOutSine().setOnComplete(this.TurnWheelRandomly);
        }
    }
}
