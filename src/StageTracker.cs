/*
 * Redraws the run's stage strip. Each entry of trackedStages picks, by index, a sprite found by
 * name in stageSprites and a tooltip for the image with the same index. A label showing the
 * current stage number over the total is then built from the RunInfoParser on the "Board" object.
 * stageImages must be at least as long as trackedStages; extra images keep their old sprite.
 */
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

public class StageTracker : MonoBehaviour {
    [SerializeField] private List<Image> stageImages = new List<Image>();
    [SerializeField] private List<Sprite> stageSprites = new List<Sprite>();

    public List<StageType> trackedStages = new List<StageType>();
    private RunInfoParser runInfoParser;
    [SerializeField] private TMP_Text currentStageText;

    private void Awake() {
        // UpdateStageTracker uses this reference, so it must not run before Awake.
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
    }

    public void UpdateStageTracker() {
        // Replace the sprite of each tracked stage image, with the appropriate sprite depending on
        // the stage type.

        for (int i = 0; i < trackedStages.Count; i++) {
            // A StageType not matched by any branch leaves that image's sprite and tooltip as they
            // were.
            if (trackedStages[i] == StageType.Hero) {
                // FirstOrDefault gives null when no sprite has that name, which clears the image
                // instead of throwing.
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "HeroStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Hero Selection Stage";
            }
            else if (trackedStages[i] == StageType.Enemy) {
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "EnemyStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Enemy Stage";
            }
            else if (trackedStages[i] == StageType.Companion) {
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "CompanionStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Companion Selection Stage";
            }
            else if (trackedStages[i] == StageType.Upgrade) {
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "UpgradeStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Upgrade Selection Stage";
            }
            else if (trackedStages[i] == StageType.Item) {
                // Item stages use the sprite named "StoreStage", not a name that matches the enum
                // value.
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "StoreStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Item Selection Stage";
            }
            else if (trackedStages[i] == StageType.Boss) {
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "BossStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Boss Stage";
            }
            else if (trackedStages[i] == StageType.Gate) {
                stageImages[i].sprite = stageSprites.Where(sprite => sprite.name == "GateStage").FirstOrDefault();
                stageImages[i].GetComponent<ReactToPointer>().TooltipMessage = "Dungeon Gate";
            }
        }

        // Update current stage tracking
        currentStageText.text = LocalizationManager.instance.Translate("Stage") + " " + (runInfoParser.currentStage + 1).ToString() + "/" + runInfoParser.run.StageList.Count.ToString();
    }
}
