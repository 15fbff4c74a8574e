/*
 * Runs a port shop's crew recruitment board: up to four posters each offer a candidate crew member
 * that the player can inspect and hire for gold. Start indexes the crew table by ID, places a
 * shared inspect popup near the camera and binds the poster components. It then either loads the
 * candidate list saved for the current nav point or rolls a new one, and wires each available
 * poster's select and deselect to InspectCrewMember and StopInspect. Inspection rebuilds the name,
 * facts and skills from the candidate's stored seed. Hiring hides the poster, spends gold, adds
 * the crew member and plays a narrative, and OnDestroy writes the list back to the session.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using TButt;


public class RecruitmentBoard : MonoBehaviour
{
    public narrative.engine.NarrativeEngineData narrativeShopKeeperHireCrew;

    public CrewPosterSprites posterSprites;

    public GameObject popupPrefab;

    /// <summary>
    /// Only the table ID and a seed are stored; everything the popup shows is regenerated from
    /// them. As a struct, Equals compares these three fields, which HireCrewMember relies on to
    /// find the candidate again.
    /// </summary>
    public struct RecruitCandidate
    {
        public string crewTableID;
        public uint randomSeed;
        public bool available;
    }

    /// <summary>
    /// Holds 0 to maxSlots entries. SaveData stores this same array object in the session's map
    /// state.
    /// </summary>
    RecruitCandidate[] availableCrewForHire;

    RecruitementBoardPoster[] recruitmentCandidates;

    InspectShopItemPopup popup;

    const int maxSlots = 4;

    Dictionary<string, GameParameters.CrewTable.CrewTableEntry> crewTableEntryLookup;

    // ========================================================================================== //

    void Start()
    {
        // Create a dictionary for quickly looking up crew table entries
        var availableCrewTableEntries = GameParameters.CrewTable.crew;
        // Dictionary.Add throws if the crew table contains two entries with the same ID.
        crewTableEntryLookup = new Dictionary<string, GameParameters.CrewTable.CrewTableEntry>(availableCrewTableEntries.Length);
        for(int i = 0; i<availableCrewTableEntries.Length; ++i)
            crewTableEntryLookup.Add(availableCrewTableEntries[i].ID, availableCrewTableEntries[i]);

        // Create the popup
        var popupHolder = EvbeDex.Find.ChildTransformByName(this, "PopupHolder");

        var camPos = TBCameraRig.instance.GetTBCenter().position;
        // camDir points from the holder toward the camera, so subtracting it places the popup one
        // unit in front of the camera, on the line toward PopupHolder.
        var camDir = (camPos - popupHolder.position).normalized;
        var popupPos = camPos - camDir * 1f;

        var popupObj = Instantiate(popupPrefab, popupPos, popupHolder.rotation, transform.parent);

        popup = EvbeDex.Find.ComponentOnGameObject<InspectShopItemPopup>(this, popupObj);
        popup.Hide();

        recruitmentCandidates = new RecruitementBoardPoster[maxSlots];
        for(int i = 0; i<maxSlots; ++i)
        {
            // Expects children named CrewMember1 through CrewMember4.
            var posterObj = EvbeDex.Find.ChildByName(this, "HireCrewMemeberCanvas/CrewMember" + (i + 1));
            var poster = EvbeDex.Find.ComponentOrCreate<RecruitementBoardPoster>(posterObj);
            recruitmentCandidates[i] = poster;
        }

        if(TryReadSaveData(out var existingCrewDataSave))
        {
            availableCrewForHire = existingCrewDataSave;
        }
        else
        {
            // Unity's integer Random.Range excludes its upper bound, so this yields 1 to 4
            // candidates once the tutorial has been played, otherwise none.
            int availableCrewCount = GameData.session.HasPlayedTutorial() ? UnityEngine.Random.Range(1, maxSlots + 1) : 0;
            availableCrewForHire = new RecruitCandidate[availableCrewCount];
            
            for(int i=0; i<availableCrewCount; ++i)
            {
                var crewTableEntry = GameData.CreateRandomCrewTableEntry(false);
                // The seed is kept so later inspections regenerate identical details.
                availableCrewForHire[i] = new RecruitCandidate { crewTableID = crewTableEntry.ID, randomSeed = TetraMath.HashFnv1a32(), available = true };
            }
        }

        for(int candidateIndex=0; candidateIndex<maxSlots; ++candidateIndex)
        {
            // Slots past the list's length and candidates already hired are hidden.
            recruitmentCandidates[candidateIndex].SetActive(candidateIndex < availableCrewForHire.Length && availableCrewForHire[candidateIndex].available);
            if(candidateIndex < availableCrewForHire.Length)
            {
                // The struct is copied per iteration, so each lambda captures its own candidate
                // with available still true. That copy matches the array element until the hire
                // clears the flag.
                RecruitCandidate member = availableCrewForHire[candidateIndex];
                if(member.available)
                {
                    string crewId = member.crewTableID;
                    recruitmentCandidates[candidateIndex].SetSprite(posterSprites.GetSprite(crewId));
                    recruitmentCandidates[candidateIndex].onSelect = () => { InspectCrewMember(member); };
                    recruitmentCandidates[candidateIndex].onDeselect = () => { StopInspect(); };
                }
            }

        }
    }
    
    void InspectCrewMember(RecruitCandidate crewMember)
    {
        // A fresh generator per inspection replays the same sequence. The name is drawn first and
        // the shuffle second, so reordering these draws changes what every saved candidate shows.
        var crewGenerator = new TetraMath.Random(crewMember.randomSeed);
        var crewTableEntry = crewTableEntryLookup[crewMember.crewTableID];

        // Determine characteristics of new crew
        var gender = crewTableEntry.gender.ToLower() == "male" ? RandomNames.CaptainGender.Male : RandomNames.CaptainGender.Female;
        var crewName = RandomNames.GetCaptainName(crewGenerator, gender, EncounterFaction.Pirate);

        popup.SetName(crewName);
        popup.SetImage(posterSprites.GetSprite(crewMember.crewTableID));
        
        // shuffle descriptions
        var descriptionKeys = new string[64];
        // Builds keys Fact1 to Fact64; after the seeded shuffle, the first three become the info
        // text.
        for(int i=0; i<descriptionKeys.Length; ++i) { descriptionKeys[i] = "Shop/Hire/RandomFacts/Fact" + (i+1); }
        Shuffle(descriptionKeys, crewGenerator);

        popup.SetInfoText(GetLocalizedString(descriptionKeys[0]) + " " + GetLocalizedString(descriptionKeys[1]) + " " + GetLocalizedString(descriptionKeys[2]));

        // Set skill points
        var stats = new string[] { "Health", "Cannon", "Fighting", "Repairing", "Speed" };

        // Order must match the stats array, since index i pairs a label with a value for
        // SetSkillPoints.
        var skills = new int[] { skillToPoints(crewTableEntry.health), skillToPoints(crewTableEntry.skillReload),
                                  skillToPoints(crewTableEntry.skillFight),   skillToPoints(crewTableEntry.skillRepair),
                                  skillToPoints(crewTableEntry.walkSpeed) };

        for(int i=0; i<5; ++i)
        {
            var text = EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString("Shop/Hire/Stats/" + stats[i]);
            popup.SetSkillPoints(i, text, skills[i]);
        }


        // Setup the buy button
        int gold = GameData.session.GetInventoryAmount(Inventory.CargoType.Gold);
        var price = crewTableEntry.baseCost;
        // Affordability is checked when the popup opens. When gold is short, the button is
        // disabled and gets no callback.
        bool canHire = gold >= price;
        Action hireCallback = () => HireCrewMember(crewMember, price, crewName);

        popup.SetButtonText(Inventory.CreateFormattedString(Inventory.CargoType.Gold, price));
        popup.SetButtonEnabled(canHire, canHire ? hireCallback : (Action)null);

        // close button
        popup.SetCloseButtonCallback(Shop.Deselect);

        popup.Show();
    }

    void StopInspect()
    {
        popup.Hide();
    }

    void HireCrewMember(RecruitCandidate crewMember, int cost, string crewName)
    {
        // Locates the slot by field equality with the captured candidate copy.
        int candidateIndex = System.Array.FindIndex(availableCrewForHire,  v => v.Equals(crewMember));

        recruitmentCandidates[candidateIndex].SetActive(false);
        availableCrewForHire[candidateIndex].available = false;

        var crewTableEntry = crewTableEntryLookup[crewMember.crewTableID];

        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Gold, -cost, false);
        // This records the generated name, so the hired crew keeps the name shown in the popup.
        GameData.session.AddCrewMember(crewTableEntry, -1, crewName);

        // Log purchase in analytics
        var tracking = EvbeDex.Tracking.Track("rg_port_purchase_crewmember");
        tracking.AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString());
        tracking.AddParameter("type", crewMember.crewTableID);
        tracking.AddParameter("cost", cost);
        tracking.Submit();

        StopInspect();
        EvbeDex.SingleInstanceBehavior<narrative.engine.NarrativeEnginePlayer>.Instance.Start(narrativeShopKeeperHireCrew);
    }

    /// <summary>
    /// Maps a raw stat to 0–4 points, for example 49.9 → 0, 50 → 1, 90 → 1, 95 → 2, 110 → 3, 130 →
    /// 4.
    /// </summary>
    int skillToPoints(float skill)
    {
        if(skill < 50) return 0;
        else if(skill <= 90) return 1;
        else if(skill <= 100) return 2;
        else if(skill <= 120) return 3;
        else return 4;
    }


    string GetLocalizedString(string key)
    {
        return EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString(key);
    }

    /// <summary>
    /// Walks each position but the last and swaps it with one chosen by RandRange(i, count), so
    /// positions already passed are not touched again.
    /// </summary>
    void Shuffle(string[] values, TetraMath.Random rng)
    {
        int count = values.Length;
        for(int i=0; i<count-1; ++i)
        {
            int j = rng.RandRange(i, count);
            string tmp = values[i];
            values[i] = values[j];
            values[j] = tmp;
        }
    }

    /// <summary>
    /// Saving on destroy keeps hired flags and rolled candidates for the next visit to this port.
    /// </summary>
    private void OnDestroy()
    {
        SaveData();
    }

    bool TryReadSaveData(out RecruitCandidate[] saveData)
    {
        // Candidates are keyed by the current nav point hash, so load and save must run while the
        // session is at the same nav point.
        uint shopHash = GameData.session.MapState.currentNavPointHash;
        return GameData.session.MapState.shopHashToPortRecruitLookup.TryGetValue(shopHash, out saveData);
    }

    void SaveData()
    {
        uint shopHash = GameData.session.MapState.currentNavPointHash;
        GameData.session.MapState.shopHashToPortRecruitLookup[shopHash] = availableCrewForHire;
    }

    public class RecruitementBoardPoster : InteractiveObject
    {
        Image img;

        /// <summary>
        /// Normal is the parchment tint; hover is a brighter tint used for both highlighted and
        /// selected.
        /// </summary>
        readonly Color normalColor = new Color(0.8980392f, 0.7921569f, 0.6156863f);
        readonly Color hoverColor = new Color(1.0f, 0.99215686f, 0.8666667f);

        void Awake()
        {
            img = EvbeDex.Find.ComponentOnGameObject<Image>(this);
            img.color = normalColor;

            // Clicking selects a poster, which fires the board's onSelect and opens the popup.
            this.selectionMode = SelectionMode.SelectWhenClicked;
            this.setSelectionState = (SelectionState state) =>
            {
                if(state == SelectionState.Highlighted)
                {
                    EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
                }
                else if(state == SelectionState.Selected)
                {
                    EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonClick();
                }

                Color fromColor = img.color;
                float fromZ = transform.localPosition.z;

                // Every state other than Normal brightens the poster and moves it 20 units toward
                // negative local z.
                Color toColor = (state == SelectionState.Normal) ? normalColor : hoverColor;
                float toZ = (state == SelectionState.Normal) ? 0.0f : -20.0f;

                // A 0.15 second tween starts from the current color and z. An interrupted
                // transition therefore continues from its intermediate values instead of jumping.
                LeanTween.value(gameObject, 0.0f, 1.0f, 0.15f).setOnUpdate((float t) =>
                {
                    img.color = Color.Lerp(fromColor, toColor, t);
                    transform.localPosition = Vectors.SetZ(transform.localPosition, Mathf.Lerp(fromZ, toZ, t));
                });
            };
        }

        public void SetSprite(Sprite s)
        {
            img.sprite = s;
        }

        public void SetActive(bool f)
        {
            gameObject.SetActive(f);
        }

        private void OnDestroy() 
        {
            // Cancels running tweens so their update callbacks stop touching this poster's image
            // and transform once it is destroyed.
            LeanTween.cancel(gameObject);
        }
    }
}
