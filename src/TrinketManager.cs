/*
 * Builds the trinket slot row and the selection panel from prefabs, and keeps in slotOrderToPick
 * the slot the panel is filling. OpenTrinketSelectionPanel must run before PickTrinket or
 * RemoveTrinket, because both use that index as a child position under trinketSlotsTransform. The
 * panel lists every trinket in trinketList, shading ones not unlocked in the Board's
 * TrinketUnlockManager, and hides MagicDust particle objects while open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TrinketManager : MonoBehaviour
{
    public static TrinketManager instance { get; private set; }
    public Transform trinketSlotsTransform;
    public GameObject TrinketLockedSlot;
    public GameObject TrinketRemoveSlot;
    public GameObject TrinketSlot;

    public GameObject TrinketSelectionPanel;
    public Transform TrinketSelectionPanelContentTransform;

    public TrinketList trinketList;

    public int slotOrderToPick;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    public void RenderSlots(int availableSlotNumber)
    {
        // clear the slots before rendering
        foreach (Transform child in trinketSlotsTransform)
        {
            // Destroy takes effect at the end of the frame, so the old children still count under
            // trinketSlotsTransform for GetChild calls made in the same frame.
            Destroy(child.gameObject);
        }
        // Render available slot first
        for (int i = 0; i < availableSlotNumber; i++)
        {
            GameObject slot = Instantiate(TrinketSlot, trinketSlotsTransform);
        }
        // Then the locked ones
        for (int j = 0; j < 3 - availableSlotNumber; j++)
        {
            // The row totals 3 slots: availableSlotNumber 1 gives 1 open and 2 locked; a value
            // above 3 gives that many open and none locked.
            GameObject slot = Instantiate(TrinketLockedSlot, trinketSlotsTransform);
        }
    }

    public void OpenTrinketSelectionPanel(int slotOrder)
    {
        slotOrderToPick = slotOrder;
        TrinketSelectionPanel.SetActive(true);
        foreach (Transform child in TrinketSelectionPanelContentTransform)
        {
            Destroy(child.gameObject);
        }

        GameObject removeTrinketButton = Instantiate(TrinketRemoveSlot, TrinketSelectionPanelContentTransform);
        removeTrinketButton.GetComponent<Button>().onClick.AddListener(RemoveTrinket);

        for (int i = 0; i < trinketList.trinkets.Count; i++)
        {
            GameObject trinket = Instantiate(TrinketSlot, TrinketSelectionPanelContentTransform);
            trinket.GetComponent<TrinketInfo>().trinket = trinketList.trinkets[i];
            // Locked Trinket if player have not saw them
            if (!GameObject.Find("Board").GetComponent<TrinketUnlockManager>().unlockedTrinkets.Contains(trinketList.trinkets[i].TrinketId))
            {
                // A locked entry is still listed, but gets a 70% opaque black tint on child 0 and
                // has child 2 turned on.
                trinket.transform.GetChild(0).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
                trinket.transform.GetChild(2).gameObject.SetActive(true);
            }
        }
        TrinketSelectionPanel.transform.SetAsLastSibling();

        // Hide the magic dust particle effect
        ParticleSystem[] particleSystems = FindObjectsOfType<ParticleSystem>();
        foreach (var system in particleSystems.Where(obj => obj.name.StartsWith("MagicDust")))
        {
            system.gameObject.SetActive(false);
        }
    }

    public void CloseTrinketSelectionPanel()
    {
        TrinketSelectionPanel.SetActive(false);
        // Show the magic dust particle effect again
        ParticleSystem[] particleSystems = FindObjectsOfType<ParticleSystem>(true);
        foreach (var system in particleSystems.Where(obj => obj.name.StartsWith("MagicDust")))
        {
            system.gameObject.SetActive(true);
        }
    }

    public void PickTrinket(Trinket trinket)
    {
        trinketSlotsTransform.GetChild(slotOrderToPick).GetComponent<TrinketInfo>().trinket = trinket;
        trinketSlotsTransform.GetChild(slotOrderToPick).GetComponent<TrinketInfo>().FillTrinketInfo();
        CloseTrinketSelectionPanel();
    }

    public void RemoveTrinket()
    {
        Destroy(trinketSlotsTransform.GetChild(slotOrderToPick).gameObject);
        GameObject trinket = Instantiate(TrinketSlot, trinketSlotsTransform);
        // The new slot is created at the end, then moved to the removed slot's index to keep the
        // row order; hiding child 0 of child 1 shows it empty.
        trinket.transform.SetSiblingIndex(slotOrderToPick);
        trinket.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        CloseTrinketSelectionPanel();
    }
}
