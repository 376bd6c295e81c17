/*
 * Builds the hero-picking screen and hands the chosen hero into the first stage. Start fills this
 * transform with one card per hero. Demo or beta mode decides which heroes can be selected, and
 * UnlockManager's unlocked, completed and hard-completed name lists decide how each card is
 * marked. The enter button hides the picker, records difficulty, logs entry and dissolves the
 * panel. After a delay it moves the tagged hero card into the board's slot, prepares trinkets and
 * the dice list, advances currentStage and switches to DealingCards. Back discards the chosen card
 * and rebuilds the list, and Alt shortcuts in Update unlock heroes or change the run id.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Coffee.UIEffects;

public class HeroSelectionPanel : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.ScrollRect scrollRect;
    public HeroList heroList;
    public GameObject heroSelectionPanel;
    public GameObject selectHeroText;
    public GameObject enterButton;
    /// <summary>
    /// Faded to alpha 0 and then deactivated by both the enter and the back button.
    /// </summary>
    public GameObject trinketsParent;
    public GameObject difficultyParent;
    /// <summary>
    /// Faded back to full alpha when the back button is used.
    /// </summary>
    public GameObject heroSelectionPanelTopBar;

    private RunInfoParser runInfoParser;
    private BoardManager boardManager;

    [SerializeField]
    private GameObject stageTracker;
    [SerializeField]
    private GameObject lockedPrefab;

    void Awake()
    {
        // Both components are read from the same scene object named Board, so
        // runInfoParser.GetComponent<BoardManager>() later returns this same boardManager. Awake
        // runs before Start, so ListHeroes can rely on them.
        runInfoParser = GameObject.Find("Board").GetComponent<RunInfoParser>();
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    void Start()
    {
        ListHeroes();
    }

    private void ListHeroes()
    {
        // Demo is checked before beta, so a build reporting both uses the demo lists. In demo and
        // beta modes the included heroes are created first and the excluded ones after, which
        // fixes their order under this transform.
        if (DemoManager.instance.IsDemo())
        {
            // The filtered list is rebuilt on every pass in the same order, so index i on the
            // assignment line picks the i-th included hero.
            for (int i = 0; i < heroList.heroes.Where(hero => hero.IncludedInDemo).ToList().Count; i++)
            {
                GameObject newCard = Instantiate(runInfoParser.heroCardPrefab, transform);

                // Cards start invisible so the loop at the end of this method can fade them all in
                // together.
                newCard.GetComponent<CanvasGroup>().alpha = 0;
                // Included heroes stay selectable even when still locked; being locked only
                // changes the visuals below.
                newCard.GetComponent<HeroCardInfo>().isSelectable = true;
                newCard.GetComponent<HeroCardInfo>().hero = heroList.heroes.Where(hero => hero.IncludedInDemo).ToList()[i];
                // An unlocked hero hides the unlockable marker, and the completed and
                // hard-completed badges are checked separately, so both can show at once.
                if (boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                {
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(false);
                    if (boardManager.GetComponent<UnlockManager>().completedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().completedUIElement.SetActive(true);
                    }
                    if (boardManager.GetComponent<UnlockManager>().hardCompletedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().hardCompletedUIElement.SetActive(true);
                    }
                }
                else
                {
                    // Locked cards are dimmed through the CanvasGroup on child 3's first child.
                    newCard.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
                    if (newCard.GetComponent<HeroCardInfo>().hero.CardId < 1021)
                    {
                        GameObject locked = Instantiate(lockedPrefab, newCard.transform);
                        locked.GetComponent<Image>().color = new Color(0.4509804f, 0.38f, 0.32f);
                        // On unlockable cards the overlay's pointer reaction is switched off; on
                        // the excluded cards further down it stays enabled.
                        locked.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = false;
                    }
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(true);
                }
            }

            // Heroes outside the demo are always dimmed, not selectable, and never checked against
            // UnlockManager.
            for (int i = 0; i < heroList.heroes.Where(hero => !hero.IncludedInDemo).ToList().Count; i++)
            {
                GameObject newCard = Instantiate(runInfoParser.heroCardPrefab, transform);

                newCard.GetComponent<CanvasGroup>().alpha = 0;
                newCard.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
                newCard.GetComponent<HeroCardInfo>().isSelectable = false;
                newCard.GetComponent<HeroCardInfo>().hero = heroList.heroes.Where(hero => !hero.IncludedInDemo).ToList()[i];

                if (newCard.GetComponent<HeroCardInfo>().hero.CardId < 1021)
                {
                    GameObject locked = Instantiate(lockedPrefab, newCard.transform);
                    locked.GetComponent<Image>().color = new Color(0.4509804f, 0.38f, 0.32f);
                }
            }
        }

        else if (DemoManager.instance.IsBeta())
        {
            for (int i = 0; i < heroList.heroes.Where(hero => hero.IncludedInBeta).ToList().Count; i++)
            {
                GameObject newCard = Instantiate(runInfoParser.heroCardPrefab, transform);

                newCard.GetComponent<CanvasGroup>().alpha = 0;
                newCard.GetComponent<HeroCardInfo>().isSelectable = true;
                newCard.GetComponent<HeroCardInfo>().hero = heroList.heroes.Where(hero => hero.IncludedInBeta).ToList()[i];
                if (boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                {
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(false);
                    if (boardManager.GetComponent<UnlockManager>().completedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().completedUIElement.SetActive(true);
                    }
                    if (boardManager.GetComponent<UnlockManager>().hardCompletedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().hardCompletedUIElement.SetActive(true);
                    }
                }
                else
                {
                    newCard.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
                    if (newCard.GetComponent<HeroCardInfo>().hero.CardId < 1021)
                    {
                        GameObject locked = Instantiate(lockedPrefab, newCard.transform);
                        locked.GetComponent<Image>().color = new Color(0.4509804f, 0.38f, 0.32f);
                        locked.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = false;
                    }
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(true);
                }
            }

            for (int i = 0; i < heroList.heroes.Where(hero => !hero.IncludedInBeta).ToList().Count; i++)
            {
                GameObject newCard = Instantiate(runInfoParser.heroCardPrefab, transform);

                newCard.GetComponent<CanvasGroup>().alpha = 0;
                newCard.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
                newCard.GetComponent<HeroCardInfo>().isSelectable = false;
                newCard.GetComponent<HeroCardInfo>().hero = heroList.heroes.Where(hero => !hero.IncludedInBeta).ToList()[i];

                if (newCard.GetComponent<HeroCardInfo>().hero.CardId < 1021)
                {
                    GameObject locked = Instantiate(lockedPrefab, newCard.transform);
                    locked.GetComponent<Image>().color = new Color(0.4509804f, 0.38f, 0.32f);
                }
            }
        }

        else
        {
            for (int i = 0; i < heroList.heroes.Count; i++)
            {
                GameObject newCard = Instantiate(runInfoParser.heroCardPrefab, transform);

                newCard.GetComponent<CanvasGroup>().alpha = 0;
                newCard.GetComponent<HeroCardInfo>().isSelectable = true;
                newCard.GetComponent<HeroCardInfo>().hero = heroList.heroes[i];
                if (boardManager.GetComponent<UnlockManager>().unlockedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                {
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(false);
                    if (boardManager.GetComponent<UnlockManager>().completedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().completedUIElement.SetActive(true);
                    }
                    if (boardManager.GetComponent<UnlockManager>().hardCompletedHeroes.Contains(newCard.GetComponent<HeroCardInfo>().hero.Name))
                    {
                        newCard.GetComponent<HeroCardInfo>().hardCompletedUIElement.SetActive(true);
                    }
                }
                else
                {
                    newCard.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
                    if (newCard.GetComponent<HeroCardInfo>().hero.CardId < 1021)
                    {
                        GameObject locked = Instantiate(lockedPrefab, newCard.transform);
                        locked.GetComponent<Image>().color = new Color(0.4509804f, 0.38f, 0.32f);
                        locked.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = false;
                    }
                    newCard.GetComponent<HeroCardInfo>().unlockableUIElement.SetActive(true);
                }
            }
        }

        // Fades in every child of this transform, including any card that was already there before
        // this call.
        foreach (Transform hero in transform)
        {
            LeanTween.alphaCanvas(hero.GetComponent<CanvasGroup>(), 1, 0.5f);
        }
        // The scroll view, layout group and scrollbar are switched on only after the cards exist.
        boardManager.heroSelectionPanelScrollView.GetComponent<ScrollRect>().enabled = true;
        boardManager.heroSelectionPanelContent.GetComponent<HorizontalLayoutGroup>().enabled = true;
        boardManager.heroSelectionPanelScrollbar.SetActive(true);
    }

    public void EnterButtonOnClick()
    {
        GameAudioManager.instance.Play("HeroLocked");
        selectHeroText.SetActive(false);
        enterButton.SetActive(false);
        // The dungeon log button is hidden only when the language index is not 0.
        if (boardManager.currentLanguageIndex != 0)
        {
            boardManager.dungeonLogButton.SetActive(false);
        }
        LeanTween.alphaCanvas(trinketsParent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            trinketsParent.SetActive(false);
        });
        LeanTween.alphaCanvas(difficultyParent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            difficultyParent.SetActive(false);
        });
        boardManager.heroSelectionPanelBackButton.SetActive(false);

        // The run entered sets the difficulty that the victory's Menu button records, told by its
        // stage count as on the end screens: 29 easy, 30 normal, 31 hard.
        if (runInfoParser.run.StageList.Count == 29)
        {
            Save.instance.PlayerPrefs.SetString("difficultySetting", "Easy");
        }
        else if (runInfoParser.run.StageList.Count == 30)
        {
            Save.instance.PlayerPrefs.SetString("difficultySetting", "Normal");
        }
        else if (runInfoParser.run.StageList.Count == 31)
        {
            Save.instance.PlayerPrefs.SetString("difficultySetting", "Hard");
        }

        // The entry line is written as fixed English text into the board's dungeon log.
        GameObject message = Instantiate(GameObject.Find("Board").GetComponent<BoardManager>().logMessagePrefab, GameObject.Find("Board").GetComponent<BoardManager>().dungeonLogContent);
        message.GetComponent<TMP_Text>().text = "> You have entered the dungeon.";
        // Dissolves the panel, its child 1 and that child's first child together.
        heroSelectionPanel.GetComponent<UIDissolve>().Play(true);
        heroSelectionPanel.transform.GetChild(1).GetComponent<UIDissolve>().Play(true);
        heroSelectionPanel.transform.GetChild(1).GetChild(0).GetComponent<UIDissolve>().Play(true);
        // Moves the first active object tagged HeroCard to the board's hero slot over 0.5s after a
        // 1.5s delay. Everything that depends on the card being in place runs in the completion
        // callback.
        LeanTween.move(GameObject.FindGameObjectWithTag("HeroCard"), runInfoParser.GetComponent<BoardManager>().heroCardSlot, 0.5f).setDelay(1.5f).setOnComplete(() =>
        {
            // The card is reparented into the slot before the panel is hidden, so it stays with
            // the board. The code after this reads it as the slot's child 0.
            GameObject.FindGameObjectWithTag("HeroCard").transform.SetParent(runInfoParser.GetComponent<BoardManager>().heroCardSlot);
            heroSelectionPanel.SetActive(false);

            stageTracker.GetComponent<CanvasGroup>().alpha = 0;
            stageTracker.SetActive(true);

            GameObject.Find("BonusCoin").transform.GetChild(0).gameObject.SetActive(true);

            // Trinkets are copied only for a new run, meaning currentStage is still 0 and no game
            // save file exists. The increment at the end of this callback comes later, so this
            // check still sees 0.
            if (runInfoParser.currentStage == 0 && !File.Exists(Save.instance.savePathGame))
            {
                // Destroy is deferred to the end of the frame, so iterating the same children
                // while destroying them does not skip any.
                foreach (Transform trinket in boardManager.trinketsInInventoryParent)
                {
                    Destroy(trinket.gameObject);
                }

                foreach (Transform slot in TrinketManager.instance.trinketSlotsTransform)
                {
                    // A filled slot's trinket is looked up again by the slot's trinketId field,
                    // used once and left non-interactable. Its id is also appended to
                    // trinketsInInventory.
                    if (slot.name == "Trinket(Clone)" && slot.GetComponent<TrinketInfo>().trinket.TrinketId != 0)
                    {
                        boardManager.trinketsInInventory.Add(slot.GetComponent<TrinketInfo>().trinketId);
                        GameObject newTrinket = Instantiate(TrinketManager.instance.TrinketSlot, boardManager.trinketsInInventoryParent);
                        newTrinket.GetComponent<TrinketInfo>().trinket = TrinketManager.instance.trinketList.GetTrinketById(slot.GetComponent<TrinketInfo>().trinketId);
                        newTrinket.GetComponent<TrinketInfo>().UseTrinket();
                        newTrinket.GetComponent<Button>().interactable = false;
                    }
                    // Locked slots and slots holding trinket id 0 get a locked placeholder. Its
                    // ReactToPointer component is destroyed straight after instantiation, so it
                    // never reacts to the pointer.
                    if (slot.name == "TrinketLocked(Clone)" || (slot.name == "Trinket(Clone)" && slot.GetComponent<TrinketInfo>().trinket.TrinketId == 0))
                    {
                        Destroy(Instantiate(TrinketManager.instance.TrinketLockedSlot, boardManager.trinketsInInventoryParent).GetComponent<TwoPm.TooltipDemo.ReactToPointer>());
                    }
                }
            }

            // For tier 2 and above, the first 0 in the dice list becomes 3. If the list has no 0,
            // IndexOf gives -1 and the list is left as it is.
            if (runInfoParser.GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier >= 2)
            {
                int index = boardManager.numericalDiceProbabilityList.IndexOf(boardManager.numericalDiceProbabilityList.Where(item => item == 0).FirstOrDefault());
                if (index != -1)
                {
                    boardManager.numericalDiceProbabilityList[index] = 3;
                }
            }
            // A hero without a shield has every 4 in the dice list set to 0. Each pass replaces
            // the first remaining 4, and there are Count passes, so none are left. For example,
            // [1,4,2,4] becomes [1,0,2,4] and then [1,0,2,0], and the later passes find -1.
            if (!runInfoParser.GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield &&
                boardManager.numericalDiceProbabilityList.Contains(4))
            {
                for (int i = 0; i < boardManager.numericalDiceProbabilityList.Count; i++)
                {
                    int index = boardManager.numericalDiceProbabilityList.FindIndex(i => i == 4);
                    if (index != -1)
                    {
                        boardManager.numericalDiceProbabilityList[index] = 0;
                    }
                }
            }

            LeanTween.alphaCanvas(stageTracker.GetComponent<CanvasGroup>(), 1, 0.25f);
            // ColorBlock is a struct, so it is copied out, its disabled colour's alpha set to
            // 0.78, and assigned back. Editing cb alone would not change the button.
            ColorBlock cb = runInfoParser.GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetChild(3).GetChild(6).GetComponent<Button>().colors;
            Color newColor = cb.disabledColor;
            newColor.a = 0.78f;
            cb.disabledColor = newColor;
            runInfoParser.GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetChild(3).GetChild(6).GetComponent<Button>().colors = cb;
            // Advances the stage only after the card, trinkets and dice are set, and just before
            // the state change starts dealing.
            runInfoParser.currentStage++;
            GameManager.Instance.UpdateGameState(GameState.DealingCards);
        });
    }

    public void BackButtonClick()
    {
        // The enter button is disabled on both its Button and its CanvasGroup, and dimmed to 0.3
        // alpha.
        boardManager.enterButton.GetComponent<Button>().interactable = false;
        boardManager.enterButton.GetComponent<CanvasGroup>().interactable = false;
        boardManager.enterButton.GetComponent<CanvasGroup>().alpha = 0.3f;
        boardManager.heroSelectionPanelBackButton.SetActive(false);
        LeanTween.alphaCanvas(trinketsParent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            trinketsParent.SetActive(false);
        });
        LeanTween.alphaCanvas(difficultyParent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            difficultyParent.SetActive(false);
        });
        LeanTween.alphaCanvas(heroSelectionPanelTopBar.GetComponent<CanvasGroup>(), 1, 0.25f);
        // Keeps the found card in a local so the fade callback destroys that same object.
        GameObject selectedHero = GameObject.FindWithTag("HeroCard");
        LeanTween.alphaCanvas(selectedHero.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            Destroy(selectedHero);
            // ListHeroes instantiates a full new set of cards under this transform. It does not
            // remove cards that are already there.
            ListHeroes();
        });
    }

    /// <summary>
    /// Set after the first Alt+0, so that shortcut works once per instance of this component.
    /// </summary>
    bool didUnlockAllHeroes;
    private void Update()
    {
        GetKeyDown();
    }

    void GetKeyDown()
    {
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            // Clearing both lists before refilling them keeps names from being added twice.
            // hardCompletedHeroes is left as it is.
            if (Input.GetKeyDown(KeyCode.Alpha0) && !didUnlockAllHeroes)
            {
                if (DemoManager.instance.IsDemo())
                {
                    boardManager.GetComponent<UnlockManager>().unlockedHeroes.Clear();
                    boardManager.GetComponent<UnlockManager>().completedHeroes.Clear();
                    foreach (HeroCard hero in heroList.heroes.Where(hero => hero.IncludedInDemo).ToList())
                    {
                        boardManager.GetComponent<UnlockManager>().unlockedHeroes.Add(hero.Name);
                        boardManager.GetComponent<UnlockManager>().completedHeroes.Add(hero.Name);
                    }
                }

                else
                {
                    boardManager.GetComponent<UnlockManager>().unlockedHeroes.Clear();
                    boardManager.GetComponent<UnlockManager>().completedHeroes.Clear();
                    foreach (HeroCard hero in heroList.heroes)
                    {
                        boardManager.GetComponent<UnlockManager>().unlockedHeroes.Add(hero.Name);
                        boardManager.GetComponent<UnlockManager>().completedHeroes.Add(hero.Name);
                    }
                }

                foreach (Transform hero in transform)
                {
                    // Each foreach iteration has its own hero variable, so every callback destroys
                    // its own card.
                    LeanTween.alphaCanvas(hero.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => { Destroy(hero.gameObject); });
                }
                // Rebuilds after 0.25s, which matches the fade-out length above.
                Invoke("ListHeroes", 0.25f);
                didUnlockAllHeroes = true;
            }

        }

        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            // Unlike Alt+0, this has no once-only flag, so every press while Alt is held calls
            // ChangeRunId again.
            if (Input.GetKeyDown(KeyCode.T))
            {
                runInfoParser.ChangeRunId(4007);
            }
        }
    }
}
