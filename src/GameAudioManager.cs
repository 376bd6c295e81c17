/*
 * Holds one template AudioSource for each named game sound, each with its own 0–1 base volume, and
 * plays a sound by cloning its template. Every frame, Update sets each template's volume to base ×
 * MasterVolumeValue × SoundEffectsValue, so a clone taken by Play starts at the current mix. Start
 * reads the two multipliers from saved settings, and SFX.OnAudioSettingsChanged also writes them.
 * Callers reach the manager through the static instance that Awake sets, so they must use it only
 * after that Awake has run.
 */
using UnityEngine;

public class GameAudioManager : MonoBehaviour
{
    /// <summary>
    /// Each AudioSource below is a template that Play clones, and the Range field after it is that
    /// sound's base volume, which Update multiplies. All of them must be assigned, because Update
    /// dereferences every one each frame.
    /// </summary>
    public AudioSource CardFolded;
    [Range(0f, 1f)]
    public float cardFoldedVolume;

    public AudioSource CardMoved;
    [Range(0f, 1f)]
    public float cardMovedVolume;

    public AudioSource Coin;
    [Range(0f, 1f)]
    public float coinVolume;

    public AudioSource DiceDrop;
    [Range(0f, 1f)]
    public float DiceDropVolume;

    public AudioSource DiceGrab;
    [Range(0f, 1f)]
    public float DiceGrabVolume;

    public AudioSource DiceRoll;
    [Range(0f, 1f)]
    public float DiceRollVolume;

    public AudioSource DiceSlotCompleted;
    [Range(0f, 1f)]
    public float DiceSlotCompletedVolume;

    public AudioSource DiceSlotProgress;
    [Range(0f, 1f)]
    public float DiceSlotProgressVolume;

    public AudioSource SkillAvailable;
    [Range(0f, 1f)]
    public float SkillAvailableVolume;

    public AudioSource SkillUsed;
    [Range(0f, 1f)]
    public float SkillUsedVolume;

    public AudioSource DamageTaken;
    [Range(0f, 1f)]
    public float DamageTakenVolume;

    public AudioSource HeroPicked;
    [Range(0f, 1f)]
    public float HeroPickedVolume;

    public AudioSource HeroLocked;
    [Range(0f, 1f)]
    public float HeroLockedVolume;

    public AudioSource CardHovered;
    [Range(0f, 1f)]
    public float CardHoveredVolume;

    public AudioSource OpenInventory;
    [Range(0f, 1f)]
    public float OpenInventoryVolume;

    public AudioSource CloseInventory;
    [Range(0f, 1f)]
    public float CloseInventoryVolume;


    public AudioSource OpenLog;
    [Range(0f, 1f)]
    public float OpenLogVolume;

    public AudioSource CloseLog;
    [Range(0f, 1f)]
    public float CloseLogVolume;

    public AudioSource BossArrived;
    [Range(0f, 1f)]
    public float BossArrivedVolume;

    public AudioSource DungeonMasterArrived;
    [Range(0f, 1f)]
    public float DungeonMasterArrivedVolume;

    public AudioSource DungeonMasterWillArrive;
    [Range(0f, 1f)]
    public float DungeonMasterWillArriveVolume;

    public AudioSource EnemyDamageUp;
    [Range(0f, 1f)]
    public float EnemyDamageUpVolume;

    public AudioSource EnemyDamageDown;
    [Range(0f, 1f)]
    public float EnemyDamageDownVolume;

    public AudioSource CoinDrop;
    [Range(0f, 1f)]
    public float CoinDropVolume;

    public AudioSource Victory;
    [Range(0f, 1f)]
    public float VictoryVolume;


    public AudioSource Defeat;
    [Range(0f, 1f)]
    public float DefeatVolume;

    public AudioSource ItemPurchased;
    [Range(0f, 1f)]
    public float ItemPurchasedVolume;

    public AudioSource ItemsRerolled;
    [Range(0f, 1f)]
    public float ItemsRerolledVolume;

    public AudioSource SilverToGoldCoinConversion;
    [Range(0f, 1f)]
    public float SilverToGoldCoinConversionVolume;

    public AudioSource CompanionSelected;
    [Range(0f, 1f)]
    public float CompanionSelectedVolume;

    public AudioSource GoldCoinDroppedOnPriceSlot;
    [Range(0f, 1f)]
    public float GoldCoinDroppedOnPriceSlotVolume;


    /// <summary>
    /// These are raw stored settings, not clamped or divided down here, so a value above 1 goes
    /// straight into the products in Update.
    /// </summary>
    public float MasterVolumeValue;
    public float SoundEffectsValue;

    /// <summary>
    /// Callers reach whichever manager ran Awake last, because each Awake overwrites this.
    /// </summary>
    public static GameAudioManager instance { get; private set; }

    void Awake()
    {
        instance = this;


    }


    void Start()
    {
        // Reads the saved master and sound-effect levels with fallbacks of 1 and 0.5. With both
        // fallbacks, a base volume of 0.8 plays at 0.8 × 1 × 0.5 = 0.4.
        MasterVolumeValue = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        SoundEffectsValue = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);


    }

    /// <summary>
    /// Picks the template whose field name matches soundString exactly, case included. Any other
    /// string, null included, keeps the CardFolded default. The checks are separate ifs, so all of
    /// them run, but the names are distinct and at most one matches.
    /// </summary>
    public void Play(string soundString)
    {
        AudioSource sfxToPlay = CardFolded;

        if (soundString == "CardFolded") { sfxToPlay = CardFolded; }

        if (soundString == "CardMoved") { sfxToPlay = CardMoved; }

        if (soundString == "Coin") { sfxToPlay = Coin; }

        if (soundString == "DiceDrop") { sfxToPlay = DiceDrop; }

        if (soundString == "DiceGrab") { sfxToPlay = DiceGrab; }

        if (soundString == "DiceRoll") { sfxToPlay = DiceRoll; }
        if (soundString == "DiceSlotCompleted") { sfxToPlay = DiceSlotCompleted; }
        if (soundString == "DiceSlotProgress") { sfxToPlay = DiceSlotProgress; }
        if (soundString == "SkillAvailable") { sfxToPlay = SkillAvailable; }
        if (soundString == "SkillUsed") { sfxToPlay = SkillUsed; }

        if (soundString == "DamageTaken") { sfxToPlay = DamageTaken; }
        if (soundString == "HeroPicked") { sfxToPlay = HeroPicked; }
        if (soundString == "HeroLocked") { sfxToPlay = HeroLocked; }
        if (soundString == "CardHovered") { sfxToPlay = CardHovered; }

        if (soundString == "OpenInventory") { sfxToPlay = OpenInventory; }
        if (soundString == "CloseInventory") { sfxToPlay = CloseInventory; }
        if (soundString == "OpenLog") { sfxToPlay = OpenLog; }
        if (soundString == "CloseLog") { sfxToPlay = CloseLog; }

        if (soundString == "BossArrived") { sfxToPlay = BossArrived; }
        if (soundString == "DungeonMasterArrived") { sfxToPlay = DungeonMasterArrived; }
        if (soundString == "DungeonMasterWillArrive") { sfxToPlay = DungeonMasterWillArrive; }

        if (soundString == "EnemyDamageUp") { sfxToPlay = EnemyDamageUp; }
        if (soundString == "EnemyDamageDown") { sfxToPlay = EnemyDamageDown; }

        if (soundString == "CoinDrop") { sfxToPlay = CoinDrop; }
        if (soundString == "Victory") { sfxToPlay = Victory; }
        if (soundString == "Defeat") { sfxToPlay = Defeat; }

        if (soundString == "ItemPurchased") { sfxToPlay = ItemPurchased; }

        if (soundString == "ItemsRerolled") { sfxToPlay = ItemsRerolled; }

        if (soundString == "SilverToGoldCoinConversion") { sfxToPlay = SilverToGoldCoinConversion; }

        if (soundString == "CompanionSelected") { sfxToPlay = CompanionSelected; }

        if (soundString == "GoldCoinDroppedOnPriceSlot") { sfxToPlay = GoldCoinDroppedOnPriceSlot; }



        // Instantiate clones the template's whole GameObject, so the copy starts at the volume
        // Update last set, and overlapping calls each get their own copy. Update writes only the
        // templates, so a copy that is already playing keeps its starting volume. For the lifetime
        // below, a copy with a 0.3 s clip lives 1 s, and one with a 2.5 s clip lives 2.5 s.
        AudioSource s = Instantiate(sfxToPlay);
        s.Play();
        // The copy is removed once its clip has finished, and never sooner than one second.
        Destroy(s.gameObject, Mathf.Max(1f, s.clip != null ? s.clip.length : 0f));

    }

    /// <summary>
    /// Returns true only when the stored AutismFilter value is exactly 1. A missing key reads as 0,
    /// and any other number, such as 2, gives false.
    /// </summary>
    public bool isAutismFilterOn()
    {
        if (Save.instance.PlayerPrefs.GetInt("AutismFilter", 0) == 1)
        {
            return true;
        }
        else { return false; }
    }

    /// <summary>
    /// Recomputes every template's volume each frame, so a change to MasterVolumeValue,
    /// SoundEffectsValue or an Inspector base volume reaches the next Play without any
    /// notification. For example, base 0.6, master 1 and effects 0.5 give 0.3. A sound field left
    /// unassigned throws here and skips every assignment after it for that frame.
    /// </summary>
    void Update()
    {
        CardFolded.volume = cardFoldedVolume * MasterVolumeValue * SoundEffectsValue;
        CardMoved.volume = cardMovedVolume * MasterVolumeValue * SoundEffectsValue;
        Coin.volume = coinVolume * MasterVolumeValue * SoundEffectsValue;
        DiceDrop.volume = DiceDropVolume * MasterVolumeValue * SoundEffectsValue;
        DiceGrab.volume = DiceGrabVolume * MasterVolumeValue * SoundEffectsValue;
        DiceRoll.volume = DiceRollVolume * MasterVolumeValue * SoundEffectsValue;
        DiceSlotCompleted.volume = DiceSlotCompletedVolume * MasterVolumeValue * SoundEffectsValue;
        DiceSlotProgress.volume = DiceSlotProgressVolume * MasterVolumeValue * SoundEffectsValue;
        SkillAvailable.volume = SkillAvailableVolume * MasterVolumeValue * SoundEffectsValue;
        SkillUsed.volume = SkillUsedVolume * MasterVolumeValue * SoundEffectsValue;
        DamageTaken.volume = DamageTakenVolume * MasterVolumeValue * SoundEffectsValue;

        HeroPicked.volume = HeroPickedVolume * MasterVolumeValue * SoundEffectsValue;
        HeroLocked.volume = HeroLockedVolume * MasterVolumeValue * SoundEffectsValue;
        CardHovered.volume = CardHoveredVolume * MasterVolumeValue * SoundEffectsValue;

        OpenInventory.volume = OpenInventoryVolume * MasterVolumeValue * SoundEffectsValue;
        CloseInventory.volume = CloseInventoryVolume * MasterVolumeValue * SoundEffectsValue;

        OpenLog.volume = OpenLogVolume * MasterVolumeValue * SoundEffectsValue;
        CloseLog.volume = CloseLogVolume * MasterVolumeValue * SoundEffectsValue;

        BossArrived.volume = BossArrivedVolume * MasterVolumeValue * SoundEffectsValue;
        DungeonMasterArrived.volume = DungeonMasterArrivedVolume * MasterVolumeValue * SoundEffectsValue;
        DungeonMasterWillArrive.volume = DungeonMasterWillArriveVolume * MasterVolumeValue * SoundEffectsValue;

        EnemyDamageUp.volume = EnemyDamageUpVolume * MasterVolumeValue * SoundEffectsValue;
        EnemyDamageDown.volume = EnemyDamageDownVolume * MasterVolumeValue * SoundEffectsValue;

        CoinDrop.volume = CoinDropVolume * MasterVolumeValue * SoundEffectsValue;

        Victory.volume = VictoryVolume * MasterVolumeValue * SoundEffectsValue;
        Defeat.volume = DefeatVolume * MasterVolumeValue * SoundEffectsValue;


        ItemPurchased.volume = ItemPurchasedVolume * MasterVolumeValue * SoundEffectsValue;

        ItemsRerolled.volume = ItemsRerolledVolume * MasterVolumeValue * SoundEffectsValue;

        SilverToGoldCoinConversion.volume = SilverToGoldCoinConversionVolume * MasterVolumeValue * SoundEffectsValue;

        CompanionSelected.volume = CompanionSelectedVolume * MasterVolumeValue * SoundEffectsValue;
        GoldCoinDroppedOnPriceSlot.volume = GoldCoinDroppedOnPriceSlotVolume * MasterVolumeValue * SoundEffectsValue;
    }
}
