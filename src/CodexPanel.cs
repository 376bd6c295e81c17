/*
 * Fills a scrolling card list with one category of game data at a time. OpenTab empties
 * CardListTransform, instantiates one card prefab per entry of the chosen list and sets its data.
 * It then starts OnDataChanged, which at end of frame rebuilds layout under scrollRect.content and
 * scrolls to the top. Start opens tab 0, so heroes show first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CodexPanel : MonoBehaviour
{
	public ScrollRect scrollRect;

	public Transform CardListTransform;

	public HeroList heroList;

	public GameObject heroCardPrefab;

	public CompanionList companionList;

	public GameObject companionCardPrefab;

	public ItemList itemList;

	public GameObject itemCardPrefab;

	public MonsterCardList monsterList;

	public GameObject monsterCardPrefab;

	public TrinketList trinketList;

	public GameObject trinketPrefab;

	public BossCardList bossList;

	public GameObject bossCardPrefab;

	public float updateDelay = 0.1f;

	/// <summary>
	/// Set in Awake, so the last panel to wake wins.
	/// </summary>
	public static CodexPanel instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		OpenTab(0);
	}

	/// <summary>
	/// Depth-first: each child is rebuilt before its own children are visited. The foreach casts
	/// every child to RectTransform, so a plain Transform child would throw.
	/// </summary>
	private void RebuildAllChildrenLayout(RectTransform parent)
	{
		foreach (RectTransform item in parent)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(item);
			if (item.childCount > 0)
			{
				RebuildAllChildrenLayout(item);
			}
		}
	}

	/// <summary>
	/// Ids are 0 heroes, 1 companions, 2 items, 3 trinkets, 4 monsters and 5 bosses. Any other id
	/// only empties the list, then still rebuilds and scrolls.
	/// </summary>
	public void OpenTab(int panelId)
	{
		// Object.Destroy is deferred until after the current update, so the old cards are still
		// children while new ones are added.
		foreach (Transform item in CardListTransform)
		{
			Object.Destroy(item.gameObject);
		}
		if (panelId == 0)
		{
			for (int i = 0; i < heroList.heroes.Count; i++)
			{
				GameObject heroCard = Object.Instantiate<GameObject>(heroCardPrefab, CardListTransform);
				heroCard.GetComponent<CanvasGroup>().alpha = 1f;
				heroCard.GetComponent<HeroCardInfo>().isSelectable = true;
				heroCard.GetComponent<HeroCardInfo>().hero = heroList.heroes[i];
			}
		}
		else if (panelId == 1)
		{
			for (int j = 0; j < companionList.companions.Count; j++)
			{
				GameObject companionCard = Object.Instantiate<GameObject>(companionCardPrefab, CardListTransform);
				companionCard.GetComponent<CanvasGroup>().alpha = 1f;
				companionCard.GetComponent<CompanionCardInfo>().companion = companionList.companions[j];
				companionCard.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
				// ColorBlock is a struct, so it is copied, its disabled color made fully opaque,
				// and written back; editing the copy alone would change nothing.
				ColorBlock colors = companionCard.GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().colors;
				Color disabledColor = colors.disabledColor;
				disabledColor.a = 1f;
				colors.disabledColor = disabledColor;
				companionCard.GetComponent<CompanionCardInfo>().specialIcon.GetComponent<Button>().colors = colors;
			}
		}
		else if (panelId == 2)
		{
			for (int k = 0; k < itemList.items.Count; k++)
			{
				GameObject itemCard = Object.Instantiate<GameObject>(itemCardPrefab, CardListTransform);
				itemCard.GetComponent<CanvasGroup>().alpha = 1f;
				itemCard.GetComponent<ItemInfo>().item = itemList.items[k];
			}
		}
		else if (panelId == 3)
		{
			for (int l = 0; l < trinketList.trinkets.Count; l++)
			{
				GameObject trinket = Object.Instantiate<GameObject>(trinketPrefab, CardListTransform);
				trinket.GetComponent<TrinketInfo>().trinket = trinketList.trinkets[l];
				// Each trinket id is checked against Board's unlock list, and unlocked ones are
				// marked dropped.
				if (GameObject.Find("Board").GetComponent<TrinketUnlockManager>().unlockedTrinkets.Contains(trinketList.trinkets[l].TrinketId))
				{
					trinket.GetComponent<TrinketInfo>().isDropped = true;
					trinket.GetComponent<TrinketInfo>().ApplyIsDropped();
				}
			}
		}
		else if (panelId == 4)
		{
			for (int m = 0; m < monsterList.monsters.Count; m++)
			{
				GameObject monsterCard = Object.Instantiate<GameObject>(monsterCardPrefab, CardListTransform);
				monsterCard.GetComponent<CanvasGroup>().alpha = 1f;
				monsterCard.GetComponent<MonsterCardInfo>().monster = monsterList.monsters[m];
			}
		}
		else if (panelId == 5)
		{
			for (int n = 0; n < bossList.bosses.Count; n++)
			{
				// Only tiers 0 and 1 get cards; bosses of any other tier are skipped.
				if (bossList.bosses[n].Tier == 1 || bossList.bosses[n].Tier == 0)
				{
					GameObject bossCard = Object.Instantiate<GameObject>(bossCardPrefab, CardListTransform);
					bossCard.GetComponent<CanvasGroup>().alpha = 1f;
					bossCard.GetComponent<BossCardInfo>().boss = bossList.bosses[n];
				}
			}
		}
		StartCoroutine(OnDataChanged());
	}

	private IEnumerator OnDataChanged()
	{
		// Waiting lets the deferred destroys take effect before the layout is measured.
		yield return new WaitForEndOfFrame();
		RebuildAllChildrenLayout(scrollRect.content);
		// 1 is the top of the vertical scroll range.
		scrollRect.verticalNormalizedPosition = 1f;
	}
}
