using UnityEngine;

// One slot of the inventory tray (instantiated by InventoryDisplay): shows its item's icon and count, eases
// along the tray to the position InventoryDisplay gives it and grows/shrinks between the small and large tray
// sizes (to nothing while collapsed). Items still to be found are tinted as silhouettes and belong on the left.
[RequireComponent(typeof(InventoryButton))]
[AddComponentMenu("GUI/Inventory/Inventory Display Item")]
public class InventoryDisplayItem : MonoBehaviour
{
	public Sprite m_icon;
	public SpriteText m_quantityText;
	public GameObject m_usableSparkle;
	public float m_smallWidth = 64f;
	public float m_largeWidth = 96f;
	public float m_attractRate = 500f;
	public float m_resizeRate = 400f;
	public Color m_seekingTint = new Color(0f, 0f, 0f, 0.6f);

	float m_displayWidth;
	bool m_collapsed;
	ItemManager.ItemStatus m_availability;
	ItemManager.ItemStatus m_usability;

	public InventoryItem Item { get; set; }
	public int AcquirementOrder { get; set; }
	public ItemUser AutoUser { get; private set; }
	public bool NeedsFullPositionUpdate { get; set; }
	public float TargetHorizontalPosition { get; set; }

	public bool Collapsed
	{
		set { m_collapsed = value; }
	}

	public float DisplayWidth
	{
		get { return m_displayWidth; }
	}

	// An item dispenser in this scene gives it.
	public bool CollectableHere
	{
		get { return m_availability != ItemManager.ItemStatus.None; }
	}

	public bool OnLeft
	{
		get { return Item.Seeking > Item.Quantity; }
	}

	// Something here can use the item right now.
	public bool SparklingBlue
	{
		get { return m_usability == ItemManager.ItemStatus.Immediate; }
	}

	public float GetDisplayWidth(float largeSizeParameter)
	{
		return Mathf.Lerp(m_smallWidth, m_largeWidth, largeSizeParameter);
	}

	public void Show()
	{
		if (m_icon.GetSpriteUV() != Item.m_icon)
		{
			m_icon.SetSpriteUV(Item.m_icon);
		}
		SetVisible(Item.m_icon != null);
	}

	public void Hide()
	{
		SetVisible(false);
	}

	public void SetQuantityDisplayed(int quantity, int seeking)
	{
		m_icon.renderer.material.color = quantity > 0 ? Color.white : m_seekingTint;
		if (m_quantityText)
		{
			m_quantityText.Text = seeking > 0 ? quantity + "/" + seeking : quantity > 1 ? quantity.ToString() : string.Empty;
		}
	}

	public void SetItemAvailability(InventoryItem item, ItemDispenser dispenser, ItemManager.ItemStatus status)
	{
		m_availability = status;
	}

	public void SetItemUsability(InventoryItem item, ItemUser user, ItemManager.ItemStatus status)
	{
		m_usability = status;
		AutoUser = status == ItemManager.ItemStatus.Immediate && user != null && user.Automatic ? user : null;
		if (m_usableSparkle)
		{
			m_usableSparkle.SetActive(SparklingBlue);
		}
	}

	public void UpdateSize()
	{
		float target = m_collapsed ? 0f : GetDisplayWidth(InventoryTab.LargeItemSizeParameter);
		m_displayWidth = Mathf.MoveTowards(m_displayWidth, target, m_resizeRate * Time.deltaTime);
		float scale = m_displayWidth / m_largeWidth;
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	public void UpdatePosition()
	{
		Vector3 p = transform.localPosition;
		if (NeedsFullPositionUpdate)
		{
			p = new Vector3(TargetHorizontalPosition, 0f, 0f);
			NeedsFullPositionUpdate = false;
		}
		else
		{
			p.x = Mathf.MoveTowards(p.x, TargetHorizontalPosition, m_attractRate * Time.deltaTime);
		}
		transform.localPosition = p;
	}

	void SetVisible(bool visible)
	{
		m_icon.renderer.enabled = visible;
		if (m_quantityText)
		{
			m_quantityText.renderer.enabled = visible;
		}
	}
}
