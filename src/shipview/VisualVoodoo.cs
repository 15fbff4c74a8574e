/*
 * Ship station that casts a spell. A passive spell is active whenever the station is intact; any
 * other spell is charged by the player. For a charged spell, Init makes the object hold-to-select
 * and adds a tooltip. While the object is selected in battle with spell charges in inventory and
 * no cooldown running, Update fills a reload meter, and a full meter fires. Firing spends one
 * charge, empties the meter and starts a cooldown, and a new charge can begin only after the
 * cooldown meter is back at 1. Awake finds the children and must run before Init.
 */
namespace shipview
{
    using UnityEngine;

    public class VisualVoodoo : MonoBehaviour
    {
        [HideInInspector]
        public VoodooStation station;
        [HideInInspector]
        public Crew crew;
        [HideInInspector]
        public Ship ship;
        [HideInInspector]
        public Spell spell;
        [HideInInspector]
        private GameObject highlight;
        [HideInInspector]
        private GameObject selection;

        /// <summary>
        /// Time.time at which the current cooldown ends; 0 means no cooldown is pending.
        /// </summary>
        private float cooldown = 0.0f;
        /// <summary>
        /// Hold progress from 0 to 1; exactly 1 means ready to fire.
        /// </summary>
        private float progress;
        /// <summary>
        /// cooldownSpeed and holdSpeed are meter fill rates per second, the reciprocals of the
        /// spell's times; a 4 second cooldown gives 0.25.
        /// </summary>
        private float cooldownSpeed;
        private float holdSpeed;
        private float cooldownProgress;
        /// <summary>
        /// Starts true so that no cooldown-finished sound plays before the first shot.
        /// </summary>
        private bool readyToLoadSoundPlayed = true;

        private GameObject activeVoodoo;
        private GameObject destroyedVoodoo1;
        private GameObject destroyedVoodoo2;
        private ProgressMeter reloadProgress;
        public ProgressMeter cooldownProgressMeter;
        private GameObject outOfSpellCharges;
        /// <summary>
        /// Time after which the reload meter hides. Each charging frame moves it to 2 seconds
        /// ahead.
        /// </summary>
        private float hideProgressTimer;
        private bool progressVisible;
        private bool isDestroyed;
        private bool outOfCharges;

        private ShipViewSounds sounds;

        public void Awake()
        {
            this.activeVoodoo = EvbeDex.Find.ChildByName(this, "CannonActive");
            this.destroyedVoodoo1 = EvbeDex.Find.ChildByName(this, "CannonDestroyed1");
            this.destroyedVoodoo2 = EvbeDex.Find.ChildByName(this, "CannonDestroyed2");
            this.reloadProgress = EvbeDex.Find.ComponentOnChild<ProgressMeter>(this, "GUIReloadCannonMeter");
            this.highlight = EvbeDex.Find.ChildByName(this, "DudeGraphicsHighlighted");
            this.selection = EvbeDex.Find.ChildByName(this, "DudeGraphicsSelected");
            this.spell = EvbeDex.Find.ComponentOnChild<Spell>(this, string.Empty);
            this.sounds = EvbeDex.SingleInstanceBehavior<ShipViewSounds>.Instance;
        }

        public void Init()
        {
            this.cooldown = 0.0f;
            this.spell.Init(this);
            // A zero cooldownTime or holdTimeBeforeFire makes the rate infinite, and Clamp01 then
            // fills that meter in one frame.
            this.cooldownSpeed = 1.0f / spell.cooldownTime;
            this.holdSpeed = 1.0f / spell.holdTimeBeforeFire;

            // A passive spell is activated here, through SetAsDestroyed(false).
            SetAsDestroyed(false);

            if (!this.spell.IsPassive())
            {
                this.outOfSpellCharges = EvbeDex.Find.ChildByName(this, "UIOutOfCharges");
                UpdateSpellChargeVisual();
                // The cooldown meter starts full, so the first charge can begin at once.
                SetCooldownProgress(1);

                gameObject.layer = LayerMask.NameToLayer("SelectableObject");
                var selectable = gameObject.AddComponent<InteractiveObject>();
                selectable.selectionMode = InteractiveObject.SelectionMode.SelectWhenButtonHeld;
                selectable.setSelectionState = SetSelectionState;
                selectable.onSelect = Select;

                string tooltipId = "ShipView/Tooltip/Voodoo/" + this.spell.spellType.ToString();
                var tooltip = gameObject.AddComponent<DisplayStaticTooltip>();
                tooltip.stringID = tooltipId;
            }
        }

        void Start()
        {
            // A charged spell starts with both meters hidden; a passive spell has only its reload
            // meter hidden.
            this.SetReloadProgressVisible(false);
            if (!spell.IsPassive())
            {
                this.SetCooldownProgressVisible(false);
            }
        }

        void Update()
        {
            if (!spell.IsPassive())
            {
                if (this.progressVisible && Time.time > this.hideProgressTimer)
                {
                    this.SetReloadProgressVisible(false);
                }

                if (!ShipViewMode.IsInBattle())
                {
                    this.SetCooldownProgressVisible(false);
                    this.outOfSpellCharges.SetActive(false);
                }

                // The cooldown advances only while charges remain. With no charges, the
                // out-of-charges notice is refreshed once when the count first reaches zero, and
                // once more when charges return.
                if (GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge) > 0)
                {
                    if (Time.time < this.cooldown)
                    {
                        // The cooldown meter grows from its own stored value. Once Time.time
                        // passes cooldown, it is set straight to 1.
                        this.SetCooldownProgress(Mathf.Clamp01(this.cooldownProgress + (this.cooldownSpeed * Time.deltaTime)));
                    }
                    else
                    {
                        this.SetCooldownProgress(1);
                        this.SetCooldownProgressVisible(false);
                    }

                    if (outOfCharges)
                    {
                        this.UpdateSpellChargeVisual();
                    }
                }
                else if (!outOfCharges)
                {
                    this.UpdateSpellChargeVisual();
                }

                // The flag is cleared by Shoot, so this sound plays once per shot.
                if (this.ReadyToLoad() && !readyToLoadSoundPlayed)
                {
                    sounds.OnSpellCooldownFinished(spell.soundId);
                    readyToLoadSoundPlayed = true;
                }

                // The active selection object serves as the charging flag. Select turns it on and
                // the Unselected state turns it off.
                if (this.selection.activeSelf)
                {
                    this.Charge();
                }

                // This check runs after charging, so a meter that reaches 1 fires in the same
                // frame.
                if (this.ReadyToShoot())
                {
                    this.Shoot();
                }
            }
        }

        private void SetSelectionState(InteractiveObject.SelectionState state)
        {
            switch (state)
            {
                case InteractiveObject.SelectionState.Unselected:
                    this.highlight.SetActive(false);
                    this.selection.SetActive(false);
                    // Releasing a partly filled meter plays the cancel sound. The meter is emptied
                    // either way.
                    if (!ReadyToShoot() && progress > 0)
                    {
                        sounds.OnSpellChargeCanceled(spell.soundId);
                    }
                    SetReloadProgress(0);
                    break;
                case InteractiveObject.SelectionState.Highlighted:
                    if (ShipViewMode.IsInBattle())
                    {
                        this.highlight.SetActive(true);
                        this.selection.SetActive(false);
                    }
                    break;
            }
        }

        private void Select()
        {
            // Charging can start only in battle, and only once the cooldown meter is full.
            if (this.ReadyToLoad() && ShipViewMode.IsInBattle())
            {
                this.selection.SetActive(true);
                sounds.OnSpellChargeStarted(spell.soundId);
            }
            else
            {
                Debug.Log(this.cooldownProgress + " on cooldown progress");
            }
        }

        public void Charge()
        {
            if (isDestroyed || GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge) <= 0 || !ShipViewMode.IsInBattle())
            {
                return;
            }

            // The reload meter is shown even during a cooldown, but it fills only after the
            // cooldown ends.
            if (!progressVisible)
                SetReloadProgressVisible(true);
            
            if (Time.time < this.cooldown)
            {
                return;
            }

            // Example: holdTimeBeforeFire 2 gives holdSpeed 0.5. At 60 frames per second, each
            // frame adds about 0.0083, so the meter reaches 1 after about 2 seconds of holding.
            this.SetReloadProgress(
                Mathf.Clamp01(this.progress + (this.holdSpeed * Time.deltaTime)));
            hideProgressTimer = Time.time + 2;
        }

        /// <summary>
        /// The exact comparison with 1 holds because both meters reach 1 only through Clamp01 or a
        /// direct set of 1.
        /// </summary>
        public bool ReadyToShoot() { return this.progress == 1; }
        public bool ReadyToLoad() { return this.cooldownProgress == 1; }

        public void Shoot()
        {
            // The early return leaves the meters and charges unchanged when the station is
            // destroyed, out of charges or outside battle.
            if (isDestroyed || GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge) <= 0 || !ShipViewMode.IsInBattle())
            {
                return;
            }

            this.spell.ActivateSpell();
            this.SetReloadProgress(0);
            this.SetCooldownProgress(0);
            this.SetCooldownProgressVisible(true);
            this.cooldown = Time.time + spell.cooldownTime;
            sounds.OnSpellCooldownStarted(spell.soundId);
            readyToLoadSoundPlayed = false;


            // Each successful shot spends exactly one spell charge.
            GameData.session.ChangeInventoryAmount(Inventory.CargoType.SpellCharge, -1, false);
        }

        public void SetAsDestroyed(bool isDestroyed)
        {
            // A passive spell follows the intact state: it is deactivated on destruction and
            // activated otherwise. Both calls do nothing for a charged spell.
            if (isDestroyed)
                this.DeactivatePassiveSpell();
            else
                this.ActivatePassiveSpell();

            this.isDestroyed = isDestroyed;
            this.SetReloadProgressVisible(false);
            this.activeVoodoo.SetActive(!isDestroyed);
            // One random draw picks which of the two destroyed models to show, at about even odds.
            // Both are hidden while intact.
            float val = UnityEngine.Random.value;
            this.destroyedVoodoo1.SetActive(isDestroyed && val < 0.5f);
            this.destroyedVoodoo2.SetActive(isDestroyed && val >= 0.5f);
        }

        private void SetReloadProgressVisible(bool v)
        {
            this.progressVisible = v;
            this.reloadProgress.SetVisible(v);
        }

        private void SetReloadProgress(float p)
        {
            this.progress = p;
            this.reloadProgress.SetProgress(p);
        }

        private void SetCooldownProgress(float p)
        {
            cooldownProgress = p;
            cooldownProgressMeter.SetProgress(p);
        }

        private void SetCooldownProgressVisible(bool v)
        {
            cooldownProgressMeter.SetVisible(v);
        }

        private void ActivatePassiveSpell()
        {
            if (this.spell.IsPassive())
            {
                this.spell.ActivateSpell();
            }
        }

        private void DeactivatePassiveSpell()
        {
            if (this.spell.IsPassive())
            {
                this.spell.DeactivateSpell();
            }
        }

        private void UpdateSpellChargeVisual()
        {
            // The result is cached so that Update refreshes this notice only when the zero-charge
            // state changes.
            outOfCharges = GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge) <= 0;
            outOfSpellCharges.SetActive(outOfCharges);
            if (outOfCharges)
            {
                SetCooldownProgressVisible(false);
            }
        }
    }
}
