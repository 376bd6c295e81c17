/*
 * Runs the special ability of a hero or companion card when its ability button is pressed. It
 * picks the effect by comparing the card's hero or companion name against a fixed set of strings.
 * Each effect reads and changes shared state on the BoardManager found in Awake: dice slots found
 * by tag, active monsters and bosses, gold, silver, rolls and the inventory list. Many effects
 * finish later, in LeanTween completion callbacks, rather than inside the call, and effects that
 * let the player pick a target only raise canChooseSlotToComplete and draw frame prefabs over the
 * candidates. After the effect, a shared tail resets the card's own dice slots, disables the
 * button and applies inventory item bonuses. The Savant hero takes two presses: the first swaps
 * its name to a random other hero and skips the tail, and the second runs that hero's effect, with
 * ResetSavant restoring the name in the branches that call it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Sits on a special-ability button. parentCard must be set to a card whose name starts with "Hero"
/// or "Companion"; any other name makes UseSpecialAbility do nothing at all.
/// </summary>
public class SpecialAbility : MonoBehaviour
{
    /// <summary>
    /// The card this button belongs to. Its name prefix chooses the hero or companion path. Its
    /// HeroCardInfo or CompanionCardInfo supplies the name each branch compares, the dice slots the
    /// tail resets, and the didUseSpecialThisStage flag.
    /// </summary>
    public GameObject parentCard;
    /// <summary>
    /// Shared game state that almost every branch reads or changes: gold, silver, rolls, inventory,
    /// active monsters and bosses, prefabs and item flags.
    /// </summary>
    private BoardManager boardManager;
    /// <summary>
    /// Source of item, hero and companion data for the random grants, the Missionary swap and the
    /// Savant swap.
    /// </summary>
    private RunInfoParser runInfoParser;
    /// <summary>
    /// Raised by effects that let the player choose a slot, monster or die. Nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool canChooseSlotToComplete;
    /// <summary>
    /// Inventory object touched by the latest item grant (Craftsman, Shopkeeper, Cook or Artist).
    /// The grant animations read this field from their completion callbacks about 1.95 s later. A
    /// second grant before then changes which item those callbacks show.
    /// </summary>
    [SerializeField] private GameObject grantedItem;
    private int diceValue;

    /// <summary>
    /// Both references come from the scene object named "Board". GameObject.Find only returns
    /// active objects, so "Board" must be active, with BoardManager and RunInfoParser attached,
    /// when this Awake runs.
    /// </summary>
    private void Awake()
    {
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
    }
    /// <summary>
    /// Entry point for the button. It dispatches on the card name prefix, then on the hero or
    /// companion name through an if/else chain. A hero name that matches no branch still falls
    /// through to the Sunstone block and the shared tail, so the button is disabled and item
    /// bonuses are paid.
    /// </summary>
    public void UseSpecialAbility()
    {
        // Hero path. It ends with the Sunstone block, the drop-tracking reset, the tail that is
        // skipped on the Savant swap, and UpdateDiceSlotStatus.
        if (parentCard.name.StartsWith("Hero"))
        {
            Debug.Log(parentCard.GetComponent<HeroCardInfo>().heroName + " Used Special Ability!");
            // Sorceress: completes one random eligible slot on a non-hero card after a 0.75 s
            // projectile flight, and dissolves every unused die straight away.
            if (parentCard.GetComponent<HeroCardInfo>().heroName == "Sorceress")
            {
                // Activation effects are found by exact prefab name in skillVFXList and parented
                // to the special icon, so they appear on the card that used the ability.
                // FirstOrDefault yields null when no name matches.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Sorceress_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);

                // Eligible slots are unmet, not on a hero card, unlocked, active, and not the HP,
                // damage or shield slots. Their card's rotation must have a zero y component, so a
                // card turned about its y axis is skipped. A Double or Triple whose parent is
                // named "CardInfo" is left out; one under any other parent stays in and is handled
                // in the callback below.
                List<GameObject> validSlotsForCompletion = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => !slot.GetComponent<DiceSlot>().isConditionMet
                                             && slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Hero") == false && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite
                                             && slot.transform.parent.rotation.y == 0 && slot.name != "PlayerHP" && slot.name != "CompanionHP" && slot.name != "DamageSlot"
                                             && ((slot.name == "Double" || slot.name == "Triple") && slot.transform.parent.name == "CardInfo") == false && slot.name != "ShieldSlot" && slot.activeInHierarchy).ToList();

                // With no eligible slot nothing is fired and no dice dissolve, but the stage flag
                // is still set below.
                if (validSlotsForCompletion.Count != 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so this picks an
                    // index from 0 to Count - 1. Example: 4 slots give an index from 0 to 3.
                    var selectedSlotForCompletion = validSlotsForCompletion[Random.Range(0, validSlotsForCompletion.Count)];
                    // The projectile is parented to the card and moved to the slot's transform.
                    // The slot only changes when the tween ends, after this method has returned
                    // and after the tail below has run.
                    var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Sorceress_projectile").FirstOrDefault(), parentCard.transform);
                    LeanTween.move(instantiatedProjectile, selectedSlotForCompletion.transform, 0.75f).setEaseInBack()
                    .setOnComplete(() =>
                    {
                        // The explosion is parented to the target slot, so it plays at the slot's
                        // position.
                        var instantiatedVfx = Instantiate(boardManager.explosionPrefab, selectedSlotForCompletion.transform);

                        // Added check for doubling/tripling slot frames
                        if ((selectedSlotForCompletion.name == "Double" && selectedSlotForCompletion.transform.parent.name.StartsWith("Double") == false) ||
                           (selectedSlotForCompletion.name == "Triple" && selectedSlotForCompletion.transform.parent.name.StartsWith("Triple") == false))
                        {
                            // A Double or Triple whose parent name does not start with the same
                            // word is treated as a frame. Its second child holds the sibling
                            // slots, with a "Connector" object between them that is skipped. One
                            // random sibling that is unmet and active is completed instead of the
                            // frame.
                            var targetableSlots = new List<GameObject>();
                            foreach (Transform slot in selectedSlotForCompletion.transform.GetChild(1))
                            {
                                if (slot.name != "Connector")
                                {
                                    targetableSlots.Add(slot.gameObject);
                                }
                            }
                            var validSlots = targetableSlots.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false && slot.activeInHierarchy).ToList();

                            var selectedSiblingSlot = validSlots[Random.Range(0, validSlots.Count)];
                            // Every completing effect in this file uses
                            // ExecuteConditionMetProcedure with a delay of 0f, so the slot's own
                            // completion logic runs rather than a flag being set by hand.
                            selectedSiblingSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                        }
                        else
                        {
                            // Any other slot, including a Double or Triple that sits inside a
                            // parent of the same name, is completed directly.
                            selectedSlotForCompletion.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                        }

                        // The projectile is destroyed only after the hit, so it stays visible for
                        // the whole flight.
                        Destroy(instantiatedProjectile);
                    });

                    // Dissolving runs right away, not in the tween callback, so the dice vanish
                    // while the projectile is still flying. Only dice whose isDiceUsed is false
                    // are affected.
                    var unusedDices = GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.GetComponent<Dice>().isDiceUsed == false).ToList();
                    if (unusedDices.Count != 0)
                    {
                        foreach (var dice in unusedDices)
                        {
                            dice.GetComponent<Dice>().DissolveDice();
                        }
                    }
                }
                // Set whether or not a slot was found. hero.Name is the card's own identity, while
                // heroName is the ability currently in use. A Savant that borrowed the Sorceress
                // effect therefore gets its name and icon restored here.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "King")
            {
                // King: adds the current gold, capped at 10, to every eligible Total slot on a
                // non-hero card, with one projectile per slot.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "King_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);

                // Eligible Total slots are unmet, unlocked, not on a hero card, and on a card
                // whose rotation has a zero y component.
                var validTotalSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Total")
                                             && slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Hero") == false && slot.GetComponent<DiceSlot>().isConditionMet == false
                                             && slot.transform.parent.rotation.y == 0 && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite).ToList();
                // With no Total slot on the board, only the stage flag and the Savant check below
                // run.
                if (validTotalSlots.Count != 0)
                {
                    foreach (var totalSlot in validTotalSlots)
                    {
                        // Companion slots are skipped when the companion is folded, or while the
                        // Sunstone flag is set, because the Sunstone block further down completes
                        // the companion's slots itself.
                        if (totalSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") == true && totalSlot.GetComponent<DiceSlot>().parentCard.GetComponent<CompanionCardInfo>().isFolded == true
                            || totalSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed) { continue; }
                        var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "King_projectile").FirstOrDefault(), parentCard.transform);
                        // foreach gives each iteration its own totalSlot variable, so every
                        // callback updates the slot its own projectile flew to.
                        LeanTween.move(instantiatedProjectile, totalSlot.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                        {
                            // Gold is read when the projectile lands, not when the button was
                            // pressed. Example: 14 gold passes 10, 3 gold passes 3, and 0 gold
                            // passes 0 to UpdateTotalSlot. Gold is not spent.
                            var goldValue = boardManager.goldAmount <= 10 ? boardManager.goldAmount : 10;
                            totalSlot.GetComponent<DiceSlot>().UpdateTotalSlot(goldValue);
                            var instantiatedVfx = Instantiate(boardManager.explosionPrefab, totalSlot.transform);
                            Destroy(instantiatedProjectile);
                        });
                    }
                }
                // Set as soon as the projectiles are launched, before any of them has landed.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Blood Mage")
            {
                // Blood Mage does nothing without an active monster: no effect, no damage, and the
                // stage flag stays unset. The Sunstone block and the shared tail below still run.
                if (boardManager.activeMonsters.Count != 0)
                {
                    Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "BloodMage_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                    // One monster is picked at random from activeMonsters, using the same
                    // exclusive upper bound as above.
                    var monster = boardManager.activeMonsters[Random.Range(0, boardManager.activeMonsters.Count)];
                    foreach (var totalSlot in monster.GetComponent<MonsterCardInfo>().diceSlots)
                    {
                        // Each active, unmet slot in that monster's diceSlots is completed at
                        // once, with no projectile, so the effect is in place before the hero
                        // pays.
                        if (totalSlot.activeInHierarchy && totalSlot.GetComponent<DiceSlot>().isConditionMet == false)
                        {
                            var instantiatedVfx = Instantiate(boardManager.explosionPrefab, totalSlot.transform);
                            totalSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                        }
                    }
                    // The cost, 4 HP, is taken through the hero card's own HP slot after all the
                    // completions.
                    parentCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(4);

                    parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                    if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                    {
                        ResetSavant();
                    }
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Sculptor")
            {
                // Sculptor: turns every eligible Exact slot into a Total slot of the same value.
                // Example: an Exact slot whose diceSlotValue is 4 is renamed "Total4" and then
                // re-parsed by its owning card.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Sculptor_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                // Slots on cards whose name starts with "D6" are excluded, as are met, locked and
                // y-rotated ones. Hero slots are allowed. An empty list simply fires no
                // projectiles.
                var validExactSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Exact")
                                            && slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("D6") == false && slot.GetComponent<DiceSlot>().isConditionMet == false
                                            && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && slot.transform.parent.rotation.y == 0).ToList();

                foreach (var exactSlot in validExactSlots)
                {
                    // The same folded-companion and Sunstone skips as King.
                    if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") == true && exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<CompanionCardInfo>().isFolded == true
                        || exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed) { continue; }
                    var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Sculptor_projectile").FirstOrDefault(), parentCard.transform);
                    LeanTween.move(instantiatedProjectile, exactSlot.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                    {
                        var instantiatedVfx = Instantiate(boardManager.explosionPrefab, exactSlot.transform);
                        // The slot is renamed before the owning card re-parses it. The tail below
                        // uses the same name-then-parse order when it restores slots.
                        exactSlot.name = "Total" + exactSlot.GetComponent<DiceSlot>().diceSlotValue.ToString();
                        // Each card type has its own info component, chosen by the parent card
                        // name prefix. A card matching none of the five prefixes keeps the new
                        // name without being re-parsed.
                        if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Hero"))
                        {
                            exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<HeroCardInfo>().ParseDiceSlotInfo(exactSlot);
                        }
                        else if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster"))
                        {
                            exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<MonsterCardInfo>().ParseDiceSlotInfo(exactSlot);
                        }
                        else if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Upgrade"))
                        {
                            exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<UpgradeCardInfo>().ParseDiceSlotInfo(exactSlot);
                        }
                        else if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss"))
                        {
                            exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<BossCardInfo>().ParseDiceSlotInfo(exactSlot);
                        }
                        else if (exactSlot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion"))
                        {
                            exactSlot.GetComponent<DiceSlot>().parentCard.GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(exactSlot);
                        }
                        Destroy(instantiatedProjectile);
                    });
                }
                // Set right after launch. The renames happen up to 0.75 s later.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Queen")
            {
                // Queen: frames every eligible slot and raises canChooseSlotToComplete. No slot is
                // completed in this method.
                canChooseSlotToComplete = true;
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Queen_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                // These are the Sorceress exclusions (HP, damage, shield, CardInfo-parented
                // Double/Triple, met, locked, y-rotated), plus companion slots while the Sunstone
                // flag is set. Unlike Sorceress, it does not test activeInHierarchy and it allows
                // hero slots.
                var validSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name != "PlayerHP" && slot.name != "CompanionHP" && slot.name != "DamageSlot" &&
                                             ((slot.name == "Double" || slot.name == "Triple") && slot.transform.parent.name == "CardInfo") == false &&  slot.name != "ShieldSlot" &&
                    !slot.GetComponent<DiceSlot>().isConditionMet && slot.transform.parent.rotation.y == 0 && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && 
                    (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed) == false).ToList();
                foreach (var slot in validSlots)
                {
                    // Each frame prefab is parented to its slot, so it follows the slot and is
                    // destroyed along with it.
                    Instantiate(boardManager.diceSlotFramePrefab, slot.transform);
                }

                // The selection branches (Queen, Gladiator, Executioner, Wizard, Rogue, Warrior,
                // Joker, Enchanter) do not call ResetSavant here.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Gladiator")
            {
                // Gladiator: frames every unmet, unlocked Total slot on an unrotated card of any
                // type, skipping companion slots while the Sunstone flag is set.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Gladiator_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                canChooseSlotToComplete = true;
                var validSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Total") && slot.GetComponent<DiceSlot>().isConditionMet == false
                                             && slot.transform.parent.rotation.y == 0 && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && 
                                             (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed) == false).ToList();
                foreach (var slot in validSlots)
                {
                    Instantiate(boardManager.diceSlotFramePrefab, slot.transform);
                }
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Executioner")
            {
                // Executioner: frames active monsters with a zero y rotation component, except the
                // one whose monsterName is "Dungeon Master". Bosses are not offered.
                canChooseSlotToComplete = true;
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Executioner_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                // validMonsters is a lazy LINQ query. It is evaluated by the foreach against
                // activeMonsters as the list stands at that moment.
                var validMonsters = boardManager.activeMonsters.Where(monster => monster.transform.rotation.y == 0 && monster.GetComponent<MonsterCardInfo>().monsterName != "Dungeon Master");
                foreach (var monster in validMonsters)
                {
                    if (boardManager.activeMonsters.Count != 0)
                    {
                        Instantiate(boardManager.monsterFramePrefab, monster.transform);
                    }
                }
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Trader")
            {
                // Trader: rolls one die per gold, at most 5. Example: 8 gold rolls 5 dice, 2 gold
                // rolls 2, and 0 gold passes 0 to RollDice. Gold is not spent here.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Trader_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var amountToSpin = boardManager.goldAmount > 5 ? 5 : boardManager.goldAmount;
                boardManager.RollDice(amountToSpin);
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Wizard")
            {
                // Wizard: frames every active monster with no rotation or name filter, so, unlike
                // Executioner, turned cards and the "Dungeon Master" are included.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Wizard_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                canChooseSlotToComplete = true;
                // This is the live activeMonsters list, not a copy. Instantiating frames does not
                // change it, so the loop is not disturbed.
                var validMonsters = boardManager.activeMonsters;
                foreach (var monster in validMonsters)
                {
                    Instantiate(boardManager.monsterFramePrefab, monster.transform);
                }
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Rogue")
            {
                // Rogue: frames eligible slots like Queen, but also skips every slot whose parent
                // card is named exactly "D6Set".
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Rogue_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var validSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name != "PlayerHP" && slot.name != "CompanionHP" && slot.name != "DamageSlot" &&
                    ((slot.name == "Double" || slot.name == "Triple") && slot.transform.parent.name == "CardInfo") == false && slot.name != "ShieldSlot" &&
                    slot.GetComponent<DiceSlot>().parentCard.name != "D6Set" && !slot.GetComponent<DiceSlot>().isConditionMet && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite
                    && slot.transform.parent.rotation.y == 0 && (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed) == false).ToList();
                foreach (var slot in validSlots)
                {
                    Instantiate(boardManager.diceSlotFramePrefab, slot.transform);
                }
                // The flag is raised after the frames are placed. Queen sets it before; the order
                // makes no difference inside this synchronous call.
                canChooseSlotToComplete = true;

                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Thief")
            {
                // Thief: completes every unmet slot of the D6 set at once, with no projectile or
                // frame.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Thief_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                // setSlots comes from the D6Set component on boardManager.d6Set. Only the
                // isConditionMet test is applied here: there is no lock, rotation or active check.
                var validSlots = boardManager.d6Set.GetComponent<D6Set>().setSlots.Where(slot => slot.GetComponent<DiceSlot>().isConditionMet == false).ToList();
                foreach (var slot in validSlots)
                {
                    slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                }
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Paladin")
            {
                // Paladin: heals 3 and adds 3 shield through the hero card's own HP and shield
                // slots, both applied immediately.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Paladin_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                parentCard.GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(3);
                parentCard.GetComponent<HeroCardInfo>().shieldSlot.GetComponent<DiceSlot>().AddShield(3);
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Warrior")
            {
                canChooseSlotToComplete = true;
                // Warrior: like Executioner for monsters, and it also frames every boss whose
                // rotation has a zero y component.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Warrior_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var validMonsters = boardManager.activeMonsters.Where(monster => monster.transform.rotation.y == 0 && monster.GetComponent<MonsterCardInfo>().monsterName != "Dungeon Master");
                foreach (var monster in validMonsters)
                {
                    if (boardManager.activeMonsters.Count != 0)
                    {
                        Instantiate(boardManager.monsterFramePrefab, monster.transform);
                    }
                }
                // Bosses have no "Dungeon Master" exclusion. They get the same monster frame
                // prefab.
                var validBosses = boardManager.activeBosses.Where(boss => boss.transform.rotation.y == 0);
                foreach (var boss in validBosses)
                {
                    if (boardManager.activeBosses.Count != 0)
                    {
                        Instantiate(boardManager.monsterFramePrefab, boss.transform);
                    }
                }
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Craftsman")
            {
                // Craftsman: grants one random item from a random tier and uses it at once.
                // Random.Range(1, 5) with ints yields tiers 1 to 4 with equal odds.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Craftsman_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);

                int randomTier = Random.Range(1, 5);
                // The pool keeps items flagged for the current build (IncludedInDemo or
                // IncludedInBeta), acquirable at random, not in ownedUniqueItemsIds, and not ids
                // 7037, 7002 or 7025.
                var itemsOfTier = DemoManager.instance.IsDemo()
                    ? runInfoParser.items.GetItemsByTier(randomTier).Where(item => item.IncludedInDemo && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList()
                    : runInfoParser.items.GetItemsByTier(randomTier).Where(item => item.IncludedInBeta && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList();

                var randomItem = itemsOfTier[Random.Range(0, itemsOfTier.Count)];
                // The inventory is matched by item id. A new id gets a fresh inventory object; an
                // id already held only has its copy count raised.
                if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
                {
                    // The new object is created under inventoryContent and added to
                    // itemsInInventory. It is hidden at alpha 0 and fades in over 0.5 s at the end
                    // of this branch.
                    grantedItem = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    boardManager.itemsInInventory.Add(grantedItem);
                    // itemAmount is raised from whatever the prefab starts with, and the text is
                    // refreshed before the object becomes visible.
                    grantedItem.GetComponent<ItemInfo>().itemAmount++;
                    grantedItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    grantedItem.transform.SetParent(boardManager.inventoryContent);
                    grantedItem.GetComponent<CanvasGroup>().alpha = 0;
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    // The popup appears 50 units above its spawn point. It fades in over 0.25 s,
                    // grows to twice its size in 0.3 s, waits 1 s, then shrinks to a quarter,
                    // flies to the inventory button and fades out over 0.4 s, about 1.95 s in all.
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                // These three tweens share the same 1 s delay and 0.4 s length, so
                                // they run together, and only the fade carries the completion
                                // callback.
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    // Only a newly added item leaves a last-acquired icon at
                                    // lastAcquiredItemPos, and it fades in over 0.25 s.
                                    Destroy(randomlyAcquiredItemVisual);
                                    var lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                                    LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f);
                                    lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                                    // The tooltip shows the localized name in bold and the
                                    // localized description. "/z" becomes a comma, and the
                                    // full-width colon, exclamation, question, bracket and
                                    // semicolon marks become their ASCII forms.
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItem.GetComponent<ItemInfo>().localizedItemName + "</b><br>" +
                                                     grantedItem.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",")
                                                     .Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                                });
                            });
                    });

                    // Every unique item in the inventory, not just the new one, is added to
                    // ownedUniqueItemsIds. The pool filter above then keeps them out of later
                    // random grants.
                    foreach (var itemObj in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                    {
                        boardManager.ownedUniqueItemsIds.Add(itemObj.GetComponent<ItemInfo>().item.ItemId);
                    }

                    LeanTween.alphaCanvas(grantedItem.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                }
                else
                {
                    // Existing copy: the same popup runs, but it ends by destroying itself without
                    // leaving a last-acquired icon.
                    grantedItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId);
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                });
                            });
                    });
                    // The lookup by the granted item's id resolves to the same inventory object
                    // held in grantedItem, whose copy count goes up by one.
                    var matchingItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == grantedItem.GetComponent<ItemInfo>().itemId);
                    matchingItem.GetComponent<ItemInfo>().itemAmount++;
                    matchingItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    Debug.Log(matchingItem.GetComponent<ItemInfo>().itemName);
                }

                // In both the new and the existing case, the inventory indicator fades in, the
                // dungeon log names the item, and UseItem applies it immediately.
                boardManager.inventoryIndicator.SetActive(true);
                LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();

                Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text =
                "> Craftsman has granted you the " + grantedItem.GetComponent<ItemInfo>().item.Name + ".";
                grantedItem.GetComponent<ItemInfo>().UseItem();
                // Set after UseItem, so the item's effect is applied before the stage flag
                // changes.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Joker")
            {
                // Joker: frames unmet, unlocked Exact slots on unrotated monster, boss, companion
                // or upgrade cards, and those whose parent is "D6Set". Hero Exact slots are not
                // offered.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Joker_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var validSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Exact") && slot.GetComponent<DiceSlot>().isConditionMet == false
                                             && slot.transform.parent.rotation.y == 0 && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite && (slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Monster")
                                             || slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Boss") || slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") ||
                                             slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Upgrade") || slot.transform.parent.name == "D6Set")).ToList();
                foreach (var slot in validSlots)
                {
                    Instantiate(boardManager.diceSlotFramePrefab, slot.transform);
                }
                canChooseSlotToComplete = true;
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Knight")
            {
                // Knight: raises canDealDoubleToTotalSlots and increments
                // knightDoubleDamageMultiplier, so each use adds one to the multiplier instead of
                // setting it.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Knight_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                boardManager.canDealDoubleToTotalSlots = true;
                boardManager.knightDoubleDamageMultiplier++;
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Jack")
            {
                // Jack: rolls 2 dice only while 26 or fewer unused dice exist. Above that, no
                // effect plays and the stage flag stays unset, but ResetSavant and the shared tail
                // still run.
                var unusedDices = GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.GetComponent<Dice>().isDiceUsed == false).ToList();
                if (unusedDices.Count() <= 26)
                {
                    Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Jack_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                    boardManager.RollDice(2);
                    parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                }
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Enchanter")
            {
                // Enchanter: puts a frame 5 units above each unused die and sets canEnchantDice.
                // It does not raise canChooseSlotToComplete.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Enchanter_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var unusedDices = GameObject.FindGameObjectsWithTag("Dice").Where(dice => dice.GetComponent<Dice>().isDiceUsed == false).ToList();
                foreach (var dice in unusedDices)
                {
                    // The frame is parented to the die, so the 5-unit lift is in the die's local
                    // space.
                    var instantiatedFrame = Instantiate(boardManager.diceSlotFramePrefab, dice.transform);
                    instantiatedFrame.transform.localPosition = new Vector3(instantiatedFrame.transform.localPosition.x, instantiatedFrame.transform.localPosition.y + 5, instantiatedFrame.transform.localPosition.z);
                }
                boardManager.canEnchantDice = true;
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Missionary")
            {
                // Missionary: replaces the companion with a random tier 1 companion, or places one
                // if the companion slot is empty.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Missionary_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                var commonCompanions = runInfoParser.companions.GetCompanionCardsByTier(1);
                // The pick can be the same companion card that is already on the board.
                var randomCommonCompanion = commonCompanions[Random.Range(0, commonCompanions.Count)];
                if (boardManager.companionCardSlot.childCount == 0)
                {
                    // The new card is instantiated at the slot's position with no rotation and
                    // hidden. It gets its companion data, is parented and scaled by
                    // diceScalingRatio, then fades in over 0.5 s with its animator and special
                    // icon enabled.
                    var companionCardVisual = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                    companionCardVisual.GetComponent<CanvasGroup>().alpha = 0;
                    companionCardVisual.GetComponent<CompanionCardInfo>().companion = randomCommonCompanion;
                    companionCardVisual.transform.SetParent(boardManager.companionCardSlot);
                    companionCardVisual.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
                    companionCardVisual.GetComponent<Animator>().enabled = true;
                    companionCardVisual.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
                    LeanTween.alphaCanvas(companionCardVisual.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                }
                else
                {
                    // With an existing companion, the old card fades out over 0.5 s first and the
                    // new card is built in the callback. GetChild(0) is read again when the fade
                    // ends.
                    LeanTween.alphaCanvas(boardManager.companionCardSlot.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(
                        () =>
                        {
                            Destroy(boardManager.companionCardSlot.GetChild(0).gameObject);
                            var companionCardVisual = Instantiate(runInfoParser.companionCardPrefab, boardManager.companionCardSlot.position, Quaternion.Euler(0, 0, 0));
                            companionCardVisual.GetComponent<CanvasGroup>().alpha = 0;
                            companionCardVisual.GetComponent<CompanionCardInfo>().companion = randomCommonCompanion;
                            companionCardVisual.transform.SetParent(boardManager.companionCardSlot);
                            companionCardVisual.transform.localScale = Vector3.one * boardManager.diceScalingRatio;
                            companionCardVisual.GetComponent<Animator>().enabled = true;
                            companionCardVisual.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
                            LeanTween.alphaCanvas(companionCardVisual.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                        });
                }
                // The stage flag is set before the replacement card exists when the old one is
                // still fading out.
                parentCard.GetComponent<HeroCardInfo>().didUseSpecialThisStage = true;
                if (parentCard.GetComponent<HeroCardInfo>().hero.Name == "Savant")
                {
                    ResetSavant();
                }
            }
            else if (parentCard.GetComponent<HeroCardInfo>().heroName == "Savant")
            {
                // Savant, first press: swaps heroName to the hero with a random id from 1001 to
                // 1019, since the int upper bound is excluded, and shows that hero's special on
                // the icon. This branch does not set didUseSpecialThisStage.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Savant_activated").FirstOrDefault(),
                    parentCard.GetComponent<HeroCardInfo>().specialIcon.transform);
                // This flag makes the tail below skip the button disabling and the item bonuses,
                // so the button stays usable for the second press.
                boardManager.didSavantUseSpecialAbility = true;
                var availableSpecials = runInfoParser.heroes.GetHeroCardById(Random.Range(1001, 1020));
                parentCard.GetComponent<HeroCardInfo>().heroName = availableSpecials.Name;
                // The localized name and text are read by reflection from fields named
                // "SpecialName" or "Special" followed by the suffix that LocalizationSuffixManager
                // returns for currentLanguageIndex. The punctuation is then converted as in the
                // item tooltips.
                parentCard.GetComponent<HeroCardInfo>().specialIcon.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage =
                    ("<b>" + availableSpecials.GetType().GetField("SpecialName" + boardManager.transform.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(availableSpecials) + ":</b> " +
                    availableSpecials.GetType().GetField("Special" + boardManager.transform.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(availableSpecials))
                    .Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                // The icon sprite is switched too, so the button shows the borrowed ability until
                // ResetSavant restores it.
                parentCard.GetComponent<HeroCardInfo>().specialIcon.GetComponent<Image>().sprite = availableSpecials.SpecialAbilityIcon;
            }
            // Sunstone
            if (boardManager.isSunstoneItemUsed && boardManager.companionCardSlot.childCount != 0)
            {
                // This runs after every hero special, including the Savant swap, whenever the
                // Sunstone flag is set and a companion card exists. The targets are the
                // companion's active, unmet, unlocked diceSlots.
                var validSlots = boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlots.ToList()
                                 .Where(slot => slot.activeInHierarchy && slot.GetComponent<DiceSlot>().isConditionMet == false && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite).ToList();
                // Since locked slots are already filtered out, this test passes exactly when at
                // least one target remains.
                if (validSlots.Any(slot => slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite))
                {
                    foreach (var slot in validSlots)
                    {
                        // A Double or Triple is not completed itself. Each unlocked child of its
                        // second child, except "Connector", is completed instead, without an unmet
                        // check.
                        if (slot.name == "Double" || slot.name == "Triple")
                        {
                            foreach (Transform slort in slot.transform.GetChild(1))
                            {
                                if (slort.name != "Connector" && slort.GetComponent<Image>().sprite != boardManager.lockedSlotSprite)
                                {
                                    slort.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                                }
                            }
                        }
                        else
                        {
                            slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
                        }
                    }
                    // The log takes its text from the inventory item named "Sunstone".
                    var sunstone = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Sunstone").FirstOrDefault();
                    Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text = "> You have used the " + sunstone.GetComponent<ItemInfo>().itemName + ".";
                    // The flag is cleared only inside this block, so when no companion slot
                    // qualifies the Sunstone stays armed for the next special.
                    boardManager.isSunstoneItemUsed = false;
                }
            }
            // Both values are cleared after every hero special, including the Savant swap.
            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
            // Skipped on the Savant swap press, so that press applies no item bonus and leaves the
            // button active.
            if (boardManager.didSavantUseSpecialAbility == false)
            {
                // The button is disabled and its shine stopped, so the special cannot be pressed
                // again until other code re-enables it.
                GetComponent<Button>().interactable = false;
                GetComponent<Coffee.UIEffects.UIShiny>().Stop(true);
                // Resets each of the card's dice slots: unmet, collider on, name restored from the
                // matching diceSlotInfo entry, then re-parsed. diceSlotInfo needs at least as many
                // entries as diceSlotsWithSiblings.
                for (int i = 0; i < parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count; i++)
                {
                    parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                    parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                    parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name = parentCard.GetComponent<HeroCardInfo>().diceSlotInfo[i];
                    parentCard.GetComponent<HeroCardInfo>().ParseDiceSlotInfo(parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i]);
                    // For a Double or Triple, the DiceSlot two levels up, its frame, is also
                    // marked unmet.
                    if (parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name == "Double" || parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].name == "Triple")
                    {
                        parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                    }
                }
                // A card that can use its special once locks every slot after the reset: locked
                // sprite, first child hidden and collider off. The special then cannot be charged
                // again.
                if (parentCard.GetComponent<HeroCardInfo>().canUseSpecialOnce)
                {
                    for (int i = 0; i < parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings.Count; i++)
                    {
                        parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                        parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].transform.GetChild(0).gameObject.SetActive(false);
                        parentCard.GetComponent<HeroCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
                // Blue Medal: 2 silver per copy. Example: 3 copies add 6 silver.
                var blueMedalFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Blue Medal").Any();
                if (blueMedalFound)
                {
                    boardManager.isBlueMedalItemUsed = true;
                    if (boardManager.isBlueMedalItemUsed)
                    {
                        var medals = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Blue Medal").FirstOrDefault();
                        boardManager.silverAmount += (2 * medals.GetComponent<ItemInfo>().itemAmount);
                        boardManager.UpdateSilverAmountText();
                    }
                }
                // Dragon's Horn adds one roll per copy, at most once a stage, guarded by
                // didUseDragonsHornThisStage. rollAmountModificationCounter grows by the same
                // amount.
                var dragonsHornFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Dragon's Horn").Any();
                if (dragonsHornFound)
                {
                    boardManager.isDragonsHornItemUsed = true;
                    if (boardManager.isDragonsHornItemUsed && !boardManager.didUseDragonsHornThisStage)
                    {
                        var hornItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Dragon's Horn").FirstOrDefault();
                        boardManager.rollAmount += hornItem.GetComponent<ItemInfo>().itemAmount;
                        boardManager.rollAmountModificationCounter += hornItem.GetComponent<ItemInfo>().itemAmount;
                        boardManager.UpdateRollButtonText();
                        boardManager.didUseDragonsHornThisStage = true;
                    }
                }
                // Exile's Fan: 1 silver per copy on every special.
                var exilesFanFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Exile's Fan").Any();
                if (exilesFanFound)
                {
                    boardManager.isExilesFanItemUsed = true;
                    var fanItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Exile's Fan").FirstOrDefault();
                    boardManager.silverAmount += fanItem.GetComponent<ItemInfo>().itemAmount;
                    boardManager.UpdateSilverAmountText();
                }
                // Item id 7102 heals the hero in heroCardSlot by its copy count, and id 17102
                // below heals twice the count. Example: 2 copies of 17102 heal 4.
                var templarFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7102).Any();
                if (templarFound)
                {
                    boardManager.isTemplarsHelmetItemUsed = true;
                    var templarItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7102).FirstOrDefault();
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(templarItem.GetComponent<ItemInfo>().itemAmount);
                }
                var shinyTemplarFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17102).Any();
                if (shinyTemplarFound)
                {
                    boardManager.isShinyTemplarsHelmetItemUsed = true;
                    var templarItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17102).FirstOrDefault();
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(templarItem.GetComponent<ItemInfo>().itemAmount * 2);
                }
                // Ids 7103 and 17103 heal the companion by the count and by twice the count, and
                // only when a companion card is present.
                var battleAxeFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7103).Any();
                if (battleAxeFound)
                {
                    boardManager.isBattleAxeItemUsed = true;
                    var battleAxeItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7103).FirstOrDefault();
                    if (boardManager.companionCardSlot.childCount != 0)
                    {
                        boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(battleAxeItem.GetComponent<ItemInfo>().itemAmount);
                    }
                }
                var shinyBattleAxeFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17103).Any();
                if (shinyBattleAxeFound)
                {
                    boardManager.isShinyBattleAxeItemUsed = true;
                    var battleAxeItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17103).FirstOrDefault();
                    if (boardManager.companionCardSlot.childCount != 0)
                    {
                        boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(battleAxeItem.GetComponent<ItemInfo>().itemAmount * 2);
                    }
                }
                // Flute: each copy draws separately. Random.Range(0, 10) == 1 is a 1 in 10 chance
                // of 1 gold, or 1 in 6 when isLuckyHatItemUsed is set. Example: 2 Flutes give 0, 1
                // or 2 gold.
                var fluteFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Flute").Any();
                if (fluteFound)
                {
                    boardManager.isFluteItemUsed = true;
                    var fluteItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Flute").FirstOrDefault();
                    for (int i = 0; i < fluteItem.GetComponent<ItemInfo>().itemAmount; i++)
                    {
                        if (Random.Range(0, boardManager.isLuckyHatItemUsed ? 6 : 10) == 1)
                        {
                            boardManager.goldAmount += 1;
                            boardManager.UpdateGoldAmountText();
                        }
                    }
                }
                // The skill sound plays only on presses that run this tail, so the Savant swap is
                // silent.
                GameAudioManager.instance.Play("SkillUsed");
                // When the last entry of activeMonsters has cardId 2081, the hero takes 2 damage
                // after each special that reaches this tail.
                if (boardManager.activeMonsters.Count != 0 && boardManager.activeMonsters[boardManager.activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2081)
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(2);
                }
            }
            else if (boardManager.didSavantUseSpecialAbility == true)
            {
                // Clearing the flag here means the next press runs the borrowed hero's effect
                // through the normal tail.
                boardManager.didSavantUseSpecialAbility = false;
            }
            // Runs on both Savant presses, after all the slot changes above.
            parentCard.GetComponent<HeroCardInfo>().UpdateDiceSlotStatus();
        }
        else if (parentCard.name.StartsWith("Companion"))
        {
            // Companion path: same shape as the hero path, but with no Savant or Sunstone
            // handling, and its tail runs on every press.
            Debug.Log(parentCard.GetComponent<CompanionCardInfo>().companionName + " Used Special Ability!");
            if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Advisor")
            {
                // Advisor: rerolls one random unused die through BoardManager.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Advisor_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.RerollRandomUnusedDice();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Princess")
            {
                // Princess: frames unmet, unlocked Exact slots on any non-companion card,
                // including hero slots, with no rotation check.
                canChooseSlotToComplete = true;
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Princess_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                // The Sunstone clause adds nothing here, because companion slots are already
                // rejected by the name test before it.
                var validSlots = GameObject.FindGameObjectsWithTag("DiceSlot").Where(slot => slot.name.StartsWith("Exact") && slot.GetComponent<DiceSlot>().isConditionMet == false
                                             && slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") == false && slot.GetComponent<Image>().sprite != boardManager.lockedSlotSprite
                                             && !(slot.GetComponent<DiceSlot>().parentCard.name.StartsWith("Companion") && boardManager.isSunstoneItemUsed)).ToList();
                foreach (var slot in validSlots)
                {
                    Instantiate(boardManager.diceSlotFramePrefab, slot.transform);
                }

                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Healer")
            {
                // Healer heals the hero in heroCardSlot by 3 and the companion in
                // companionCardSlot by 3. Both are looked up through the board rather than
                // parentCard.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Healer_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(3);
                boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(3);
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Seducer")
            {
                // Seducer: frames every active monster with no rotation or name filter. Bosses are
                // not offered.
                canChooseSlotToComplete = true;
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Seducer_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                var validMonsters = boardManager.activeMonsters;
                foreach (var monster in validMonsters)
                {
                    Instantiate(boardManager.monsterFramePrefab, monster.transform);
                }
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Monk")
            {
                // Monk: each monster's damage slot is reduced by 2 when its projectile lands, 0.75
                // s later. The 5 damage to this companion is applied immediately.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Monk_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                foreach (var monster in boardManager.activeMonsters)
                {
                    var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Monk_projectile").FirstOrDefault(), parentCard.transform);
                    // The projectile flies to the monster's damageSlot rather than to the card, so
                    // the hit and the explosion land on that slot.
                    LeanTween.move(instantiatedProjectile, monster.GetComponent<MonsterCardInfo>().damageSlot.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                    {
                        var instantiatedVfx = Instantiate(boardManager.explosionPrefab, monster.GetComponent<MonsterCardInfo>().damageSlot.transform);
                        monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().ReduceEnemyDamage(2);
                        Destroy(instantiatedProjectile);
                    });
                }
                parentCard.GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().DamageCompanion(5);
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Guard")
            {
                // Guard: adds 5 to the hero's shield field directly, without the AddShield call
                // Paladin uses, and picks the sprite by the new value. Example: shield 2 becomes 7
                // and shows shieldSprites[7].
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Guard_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shield += 5;
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shieldSlot.GetComponent<Image>().sprite = boardManager.shieldSprites[boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().shield];
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Treasurer")
            {
                // Treasurer: 1 gold, with the text refreshed at once.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Treasurer_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.goldAmount++;
                boardManager.UpdateGoldAmountText();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Bard")
            {
                // Bard: heals the hero by 2, then frames every active monster and boss for a
                // choice, with no rotation or name filter.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Bard_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(2);
                canChooseSlotToComplete = true;
                foreach (var monster in boardManager.activeMonsters)
                {
                    if (boardManager.activeMonsters.Count != 0)
                    {
                        Instantiate(boardManager.monsterFramePrefab, monster.transform);
                    }
                }
                foreach (var boss in boardManager.activeBosses)
                {
                    if (boardManager.activeBosses.Count != 0)
                    {
                        Instantiate(boardManager.monsterFramePrefab, boss.transform);
                    }
                }
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Spy")
            {
                // Spy: silences every active monster when its projectile lands. With no monster,
                // only the stage flag is set.
                if (boardManager.activeMonsters.Count != 0)
                {
                    Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Spy_activated").FirstOrDefault(),
                        parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                    foreach (var monster in boardManager.activeMonsters)
                    {
                        var instantiatedProjectile = Instantiate(boardManager.skillVFXList.Where(projectile => projectile.name == "Spy_projectile").FirstOrDefault(), parentCard.transform);
                        LeanTween.move(instantiatedProjectile, monster.transform, 0.75f).setEaseInBack().setOnComplete(() =>
                        {
                            var instantiatedVfx = Instantiate(boardManager.explosionPrefab, monster.transform);
                            monster.GetComponent<MonsterCardInfo>().SilenceEnemy();
                            Destroy(instantiatedProjectile);
                        });
                    }
                }
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Seer")
            {
                // Seer: adds one to numOfSlotsToBeCompletedBySeerNextStage, so repeated uses
                // stack. It raises canChooseSlotToComplete without drawing any frame.
                canChooseSlotToComplete = true;
                boardManager.numOfSlotsToBeCompletedBySeerNextStage++;
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Seer_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Shopkeeper")
            {
                // Shopkeeper: grants a tier 1 item with the same pool filters and the same
                // new-or-existing flow as Craftsman.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Shopkeeper_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);

                var itemsOfTier = DemoManager.instance.IsDemo()
                    ? runInfoParser.items.GetItemsByTier(1).Where(item => item.IncludedInDemo && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList()
                    : runInfoParser.items.GetItemsByTier(1).Where(item => item.IncludedInBeta && !boardManager.ownedUniqueItemsIds.Contains(item.ItemId) && item.ItemId != 7037 && item.ItemId != 7002 && item.ItemId != 7025 && item.CanAcquireRandomly).ToList();

                var randomItem = itemsOfTier[Random.Range(0, itemsOfTier.Count)];
                if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
                {
                    grantedItem = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    boardManager.itemsInInventory.Add(grantedItem);
                    grantedItem.GetComponent<ItemInfo>().itemAmount++;
                    grantedItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    grantedItem.transform.SetParent(boardManager.inventoryContent);
                    grantedItem.GetComponent<CanvasGroup>().alpha = 0;
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                    var lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                                    LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f);
                                    lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItem.GetComponent<ItemInfo>().localizedItemName + "</b><br>" +
                                                     grantedItem.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",")
                                                     .Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                                });
                            });
                    });

                    // As in the Craftsman flow, all unique inventory items are recorded so later
                    // random pools skip them.
                    foreach (var itemObj in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                    {
                        boardManager.ownedUniqueItemsIds.Add(itemObj.GetComponent<ItemInfo>().item.ItemId);
                    }

                    LeanTween.alphaCanvas(grantedItem.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                }
                else
                {
                    grantedItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId);
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                });
                            });
                    });
                    var matchingItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == grantedItem.GetComponent<ItemInfo>().itemId);
                    matchingItem.GetComponent<ItemInfo>().itemAmount++;
                    matchingItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    Debug.Log(matchingItem.GetComponent<ItemInfo>().itemName);
                }

                boardManager.inventoryIndicator.SetActive(true);
                LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();

                Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text =
                "> Shopkeeper has granted you the " + grantedItem.GetComponent<ItemInfo>().item.Name + ".";
                // The item is used at once, after the log line, whether it was new or already
                // held.
                grantedItem.GetComponent<ItemInfo>().UseItem();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Peasant")
            {
                // Peasant: a stored amount of 0 means the default of 3. Example: with 0 stored, 3
                // silver is added; with 5 stored, 5 is added.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Peasant_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                if (boardManager.amountOfSilverPeasantWillGrant == 0)
                {
                    boardManager.amountOfSilverPeasantWillGrant = 3;
                }
                boardManager.silverAmount += boardManager.amountOfSilverPeasantWillGrant;
                boardManager.UpdateSilverAmountText();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
                // Reset to 0 after paying, so the next use returns to 3 unless the amount is set
                // again before then.
                boardManager.amountOfSilverPeasantWillGrant = 0;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Beggar")
            {
                // Beggar: trades 5 silver for 1 gold only when at least 5 silver is held. Example:
                // 7 silver becomes 2 silver plus 1 gold; 4 silver changes nothing, yet the stage
                // flag is set either way.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Beggar_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                if (boardManager.silverAmount >= 5)
                {
                    boardManager.silverAmount -= 5;
                    boardManager.UpdateSilverAmountText();
                    boardManager.goldAmount += 1;
                    boardManager.UpdateGoldAmountText();
                }
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Wanderer")
            {
                // Wanderer: plays its effect and logs. No game state changes besides the stage
                // flag and the shared tail.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Wanderer_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                Debug.Log("Does absolutely Nothing");
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Fisherman")
            {
                // Fisherman: Random.Range(0, 3) gives 0, 1 or 2 with equal odds, meaning heal the
                // hero by 2, roll 1 die, or gain 2 silver.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Fisherman_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                int fishType = Random.Range(0, 3);
                if (fishType == 0)
                {
                    boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(2);
                }
                else if (fishType == 1)
                {
                    boardManager.RollDice(1, false);
                }
                else if (fishType == 2)
                {
                    boardManager.silverAmount += 2;
                    boardManager.UpdateSilverAmountText();
                }
                Debug.Log("Does absolutely Nothing");
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Gambler")
            {
                // Gambler: clears rolledDiceBySkill, rolls one die, and pays 1 gold if any die in
                // that list has "6" in its name.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Gambler_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);
                boardManager.rolledDiceBySkill.Clear();
                boardManager.RollDice(1, true);
                // The check only sees dice that RollDice has put in the list by the time it
                // returns. Clearing the list first keeps earlier rolls out of it.
                if (boardManager.rolledDiceBySkill.Any(dice => dice.name.Contains("6")))
                {
                    boardManager.goldAmount += 1;
                    boardManager.UpdateGoldAmountText();
                }
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Cook")
            {
                // Cook: the pool is every randomly acquirable item of type "WhenPurchased" for the
                // current build, from all tiers. Unlike Craftsman and Shopkeeper, there is no
                // unique or id exclusion.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Cook_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);

                var itemsOfTier = DemoManager.instance.IsDemo()
                    ? runInfoParser.items.items.Where(item => item.IncludedInDemo && item.ItemType == "WhenPurchased" && item.CanAcquireRandomly).ToList()
                    : runInfoParser.items.items.Where(item => item.IncludedInBeta && item.ItemType == "WhenPurchased" && item.CanAcquireRandomly).ToList();

                var randomItem = itemsOfTier[Random.Range(0, itemsOfTier.Count)];
                if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
                {
                    grantedItem = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    boardManager.itemsInInventory.Add(grantedItem);
                    grantedItem.GetComponent<ItemInfo>().itemAmount++;
                    grantedItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    grantedItem.transform.SetParent(boardManager.inventoryContent);
                    grantedItem.GetComponent<CanvasGroup>().alpha = 0;
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                    var lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                                    LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f);
                                    lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItem.GetComponent<ItemInfo>().localizedItemName + "</b><br>" +
                                                     grantedItem.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",")
                                                     .Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                                });
                            });
                    });

                    foreach (var itemObj in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                    {
                        boardManager.ownedUniqueItemsIds.Add(itemObj.GetComponent<ItemInfo>().item.ItemId);
                    }

                    // As in the other grants, the inventory object fades in over 0.5 s while the
                    // popup runs.
                    LeanTween.alphaCanvas(grantedItem.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                }
                else
                {
                    grantedItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId);
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                });
                            });
                    });
                    var matchingItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == grantedItem.GetComponent<ItemInfo>().itemId);
                    matchingItem.GetComponent<ItemInfo>().itemAmount++;
                    matchingItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    Debug.Log(matchingItem.GetComponent<ItemInfo>().itemName);
                }

                boardManager.inventoryIndicator.SetActive(true);
                LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();

                Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text =
                "> Cook has granted you the " + grantedItem.GetComponent<ItemInfo>().item.Name + ".";
                grantedItem.GetComponent<ItemInfo>().UseItem();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Artist")
            {
                // Artist: the pool is every randomly acquirable tier 2 item for the current build,
                // again without the unique or id exclusions. The grant flow matches Craftsman.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Artist_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);

                var itemsOfTier = DemoManager.instance.IsDemo()
                    ? runInfoParser.items.items.Where(item => item.IncludedInDemo && item.Tier == 2 && item.CanAcquireRandomly).ToList()
                    : runInfoParser.items.items.Where(item => item.IncludedInBeta && item.Tier == 2 && item.CanAcquireRandomly).ToList();

                var randomItem = itemsOfTier[Random.Range(0, itemsOfTier.Count)];
                if (!boardManager.itemsInInventory.Any(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId))
                {
                    grantedItem = Instantiate(boardManager.passiveItemPrefab, boardManager.inventoryContent);
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    boardManager.itemsInInventory.Add(grantedItem);
                    grantedItem.GetComponent<ItemInfo>().itemAmount++;
                    grantedItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    grantedItem.transform.SetParent(boardManager.inventoryContent);
                    grantedItem.GetComponent<CanvasGroup>().alpha = 0;
                    grantedItem.GetComponent<ItemInfo>().item = randomItem;
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                    var lastAcquiredItemVisual = Instantiate(boardManager.lastAcquiredItemPrefab, boardManager.lastAcquiredItemPos);
                                    LeanTween.alphaCanvas(lastAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f);
                                    lastAcquiredItemVisual.transform.SetParent(boardManager.lastAcquiredItemPos);
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                                    lastAcquiredItemVisual.transform.GetChild(0).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<b>" + grantedItem.GetComponent<ItemInfo>().localizedItemName + "</b><br>" +
                                                     grantedItem.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",")
                                                     .Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
                                });
                            });
                    });

                    foreach (var itemObj in boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                    {
                        boardManager.ownedUniqueItemsIds.Add(itemObj.GetComponent<ItemInfo>().item.ItemId);
                    }

                    LeanTween.alphaCanvas(grantedItem.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                }
                else
                {
                    grantedItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == randomItem.ItemId);
                    var randomlyAcquiredItemVisual = Instantiate(boardManager.randomlyAcquiredItemPrefab, boardManager.transform);
                    randomlyAcquiredItemVisual.transform.localPosition = new Vector3(randomlyAcquiredItemVisual.transform.localPosition.x, randomlyAcquiredItemVisual.transform.localPosition.y + 50, randomlyAcquiredItemVisual.transform.localPosition.z);
                    randomlyAcquiredItemVisual.GetComponent<Image>().sprite = grantedItem.GetComponent<ItemInfo>().item.InventoryImage;
                    LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 1f, 0.25f)
                    .setOnComplete(() =>
                    {
                        LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 2, 0.3f).setOnComplete(
                            () =>
                            {
                                LeanTween.scale(randomlyAcquiredItemVisual, Vector3.one * 0.25f, 0.4f).setDelay(1f);
                                LeanTween.move(randomlyAcquiredItemVisual, boardManager.inventoryButton, 0.4f).setDelay(1f);
                                LeanTween.alphaCanvas(randomlyAcquiredItemVisual.GetComponent<CanvasGroup>(), 0f, 0.4f).setDelay(1f)
                                .setOnComplete(() =>
                                {
                                    Destroy(randomlyAcquiredItemVisual);
                                });
                            });
                    });
                    var matchingItem = boardManager.itemsInInventory.FirstOrDefault(item => item.GetComponent<ItemInfo>().itemId == grantedItem.GetComponent<ItemInfo>().itemId);
                    matchingItem.GetComponent<ItemInfo>().itemAmount++;
                    matchingItem.GetComponent<ItemInfo>().UpdateItemAmountText();
                    Debug.Log(matchingItem.GetComponent<ItemInfo>().itemName);
                }

                boardManager.inventoryIndicator.SetActive(true);
                LeanTween.alphaCanvas(boardManager.inventoryIndicator.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();

                Instantiate(boardManager.logMessagePrefab, boardManager.dungeonLogContent).GetComponent<TMP_Text>().text =
                "> Artist has granted you the " + grantedItem.GetComponent<ItemInfo>().item.Name + ".";
                grantedItem.GetComponent<ItemInfo>().UseItem();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Archeologist")
            {
                // Archeologist: adds one to amountOfTrinketsToUnlock, so repeated uses stack.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Archeologist_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);

                boardManager.amountOfTrinketsToUnlock++;
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            else if (parentCard.GetComponent<CompanionCardInfo>().companionName == "Scribe")
            {
                // Scribe doubles gold. Example: 6 becomes 12, and 0 stays 0.
                Instantiate(boardManager.skillVFXList.Where(vfx => vfx.name == "Scribe_activated").FirstOrDefault(),
                    parentCard.GetComponent<CompanionCardInfo>().specialIcon.transform);

                boardManager.goldAmount *= 2;
                boardManager.UpdateGoldAmountText();
                parentCard.GetComponent<CompanionCardInfo>().didUseSpecialThisStage = true;
            }
            // The companion tail runs on every press. It clears drop tracking, disables the
            // button, stops the shine and resets the card's slots the same way as the hero tail.
            boardManager.lastDroppedDiceName = string.Empty;
            boardManager.lastCompletedDiceSlot = null;
            GetComponent<Button>().interactable = false;
            GetComponent<Coffee.UIEffects.UIShiny>().Stop(true);
            // diceSlotInfo needs at least as many entries as diceSlotsWithSiblings. A Double or
            // Triple also has its frame, two levels up, marked unmet.
            for (int i = 0; i < parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Count; i++)
            {
                parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().isConditionMet = false;
                parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = true;
                parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].name = parentCard.GetComponent<CompanionCardInfo>().diceSlotInfo[i];
                parentCard.GetComponent<CompanionCardInfo>().ParseDiceSlotInfo(parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i]);
                if (parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].name == "Double" || parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].name == "Triple")
                {
                    parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].transform.parent.parent.GetComponent<DiceSlot>().isConditionMet = false;
                }
            }
            // A once-only companion locks every slot after the reset, exactly as in the hero tail.
            if (parentCard.GetComponent<CompanionCardInfo>().canUseSpecialOnce)
            {
                for (int i = 0; i < parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings.Count; i++)
                {
                    parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<Image>().sprite = boardManager.lockedSlotSprite;
                    parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].transform.GetChild(0).gameObject.SetActive(false);
                    parentCard.GetComponent<CompanionCardInfo>().diceSlotsWithSiblings[i].GetComponent<DiceSlot>().GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            // The item bonuses match the hero tail, except that Dragon's Horn is not applied and
            // none of the is...ItemUsed flags are set.
            var blueMedalFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Blue Medal").Any();
            if (blueMedalFound)
            {
                var medals = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Blue Medal").FirstOrDefault();
                boardManager.silverAmount += (2 * medals.GetComponent<ItemInfo>().itemAmount);
                boardManager.UpdateSilverAmountText();
            }
            var exilesFanFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Exile's Fan").Any();
            if (exilesFanFound)
            {
                var fanItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Exile's Fan").FirstOrDefault();
                boardManager.silverAmount += fanItem.GetComponent<ItemInfo>().itemAmount;
                boardManager.UpdateSilverAmountText();
            }
            var templarFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7102).Any();
            if (templarFound)
            {
                var templarItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7102).FirstOrDefault();
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(templarItem.GetComponent<ItemInfo>().itemAmount);
            }
            var shinyTemplarFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17102).Any();
            if (shinyTemplarFound)
            {
                var templarItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17102).FirstOrDefault();
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(templarItem.GetComponent<ItemInfo>().itemAmount * 2);
            }
            var battleAxeFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7103).Any();
            if (battleAxeFound)
            {
                var battleAxeItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 7103).FirstOrDefault();
                if (boardManager.companionCardSlot.childCount != 0)
                {
                    boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(battleAxeItem.GetComponent<ItemInfo>().itemAmount);
                }
            }
            var shinyBattleAxeFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17103).Any();
            if (shinyBattleAxeFound)
            {
                var battleAxeItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemId == 17103).FirstOrDefault();
                if (boardManager.companionCardSlot.childCount != 0)
                {
                    boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hpSlot.GetComponent<DiceSlot>().HealPlayer(battleAxeItem.GetComponent<ItemInfo>().itemAmount * 2);
                }
            }
            // Each Flute copy draws separately, at 1 in 10, or 1 in 6 with isLuckyHatItemUsed.
            var fluteFound = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Flute").Any();
            if (fluteFound)
            {
                var fluteItem = boardManager.itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Flute").FirstOrDefault();
                for (int i = 0; i < fluteItem.GetComponent<ItemInfo>().itemAmount; i++)
                {
                    if (Random.Range(0, boardManager.isLuckyHatItemUsed ? 6 : 10) == 1)
                    {
                        boardManager.goldAmount += 1;
                        boardManager.UpdateGoldAmountText();
                    }
                }
            }
            // The cardId 2081 check runs before the skill sound here, but after it on the hero
            // path. The 2 damage goes to the hero, not the companion.
            if (boardManager.activeMonsters.Count != 0 && boardManager.activeMonsters[boardManager.activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2081)
            {
                boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hpSlot.GetComponent<DiceSlot>().DamagePlayer(2);
            }
            GameAudioManager.instance.Play("SkillUsed");
            // Refreshes the card's slot display after the reset and the locking above.
            parentCard.GetComponent<CompanionCardInfo>().UpdateDiceSlotStatus();
        }
    }

    /// <summary>
    /// Restores the hero in heroCardSlot, not parentCard, to Savant: name, tooltip and icon. It is
    /// called from each hero branch that checks hero.Name == "Savant".
    /// </summary>
    public void ResetSavant()
    {
        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroName = "Savant";
        // The tooltip takes hero.Special directly, without the localization suffix lookup or the
        // punctuation conversion used when the name was swapped.
        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage =
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.Special;
        boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().specialIcon.GetComponent<Image>().sprite =
            boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hero.SpecialAbilityIcon;
    }
}
