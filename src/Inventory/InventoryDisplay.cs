using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The data and events of the inventory list.
/// </summary>
[AddComponentMenu("GUI/Inventory/Inventory Display")]
public class InventoryDisplay : MonoBehaviour, IProfileDependent, IStateListener, IInputInterloper, IInputListener {

    public delegate void SelectedItemChangedHandler(InventoryItem newItem);
    public static event SelectedItemChangedHandler SelectedItemChanged;

    /// <summary>
    /// The SOT of the inventory list.
    /// </summary>
    public InventoryItemList m_itemList;

    /// <summary>
    /// The thing that displays an item in the list UI.
    /// </summary>
    public InventoryDisplayItem m_itemDisplayPrefab;

    /// <summary>
    /// How fast the button scrolls left and right.
    /// </summary>
    public float m_attractRate = 500;

    /// <summary>
    /// How long the module sticks around after succesfully placing given item.
    /// </summary>
    public float m_retractDelayAfterItemAnimation;

    /// <summary>
    /// Easy access to the sound that gets played when an item gets picked up.
    /// </summary>
    public AudioClip[] m_getItemSound;

    public AudioClip m_cancelItemSound;

    public CursorFollower m_inventoryItemCursorFollower;

    public Vector2 m_touchscreenOffset;

    /// <summary>
    /// A button for scrolling left through the infinitely scrollable inventory. 
    /// </summary>
    public InventoryScrollButton m_inventoryScrollLeft;

    /// <summary>
    /// Another for the right.
    /// </summary>
    public InventoryScrollButton m_inventoryScrollRight;

    /// <summary>
    /// Where we're putting all our displays.
    /// </summary>
    public Transform m_itemsParent;

    public GameObject m_pickupParticles;

    public float m_minTrayWidth;
    public float m_maxTrayWidth;

    public bool m_separate;

    static InventoryDisplay s_instance;
    static bool m_ignoreRebuildRequests;

    // Which item has been clicked on, but whose effects haven't been applied.
    InventoryItem m_currentlySelectedItem;

    /// <summary>
    /// Index of the first visible entry, kept within [0, count - 1].
    /// </summary>
    int m_scrollOffset;
    /// <summary>
    /// Only ever increases, so newer order numbers are always larger in magnitude.
    /// </summary>
    int m_acquirementCount;

    List<InventoryDisplayItem> m_displayList = new List<InventoryDisplayItem>();
    Dictionary<InventoryItem, InventoryDisplayItem> m_displayListByItem = new Dictionary<InventoryItem, InventoryDisplayItem>();
    /// <summary>
    /// Holds the world position of each item's slot, refreshed by RebuildDisplay.
    /// </summary>
    Dictionary<InventoryItem, Vector3> m_animatingItemTarget = new Dictionary<InventoryItem, Vector3>();
    /// <summary>
    /// Holds the units in flight per item. Entries are removed when they reach zero, so ContainsKey
    /// means "animating".
    /// </summary>
    Dictionary<InventoryItem, int> m_animatingItemCount = new Dictionary<InventoryItem, int>();

    /// <summary>
    /// One-shot request to end an item's pickup flight early.
    /// </summary>
    InventoryItem m_cancellingItem;

    /// <summary>
    /// These explicit IInputListener members are separate from the public bool methods of the same
    /// names further down.
    /// </summary>
    void IInputListener.InputDown(Vector2 inputPosition, GameObject hitObject) { }
    void IInputListener.InputDrag(Vector2 inputPosition, GameObject hitObject) { }

    void IInputListener.InputUp(Vector2 inputPosition, GameObject hitObject) {

        // We're releasing a selected item, so this cancels it.
        if (CurrentlySelectedItem != null) {

            // Unless that item was used on something else.
            if (!UsedSelectedItem) {
                AudioManager.PlaySFX(m_cancelItemSound);

                // Flies the cursor icon back into its slot. A null stateVar makes this count as
                // one unit.
                StartCoroutine(
                    AnimateItemAcquisitionCoroutine(
                        CurrentlySelectedItem,
                        m_inventoryItemCursorFollower.transform,
                        m_inventoryItemCursorFollower.GetComponent<Sprite>().GetSpriteUV(),
                        m_inventoryItemCursorFollower.GetComponent<Sprite>().SpriteMaterial,
                        null
                    )
                );
            }

            // If we're keeping the current item selected, we're setting the inventory module display
            // to know it's doing that. Reset that flag instead of setting us to not holding on to an item.
            if (KeepCurrentItemSelected) {
                // This is a one-shot flag: it keeps the selection through exactly one release.
                KeepCurrentItemSelected = false;
            }
            else {
                CurrentlySelectedItem = null;
            }

            RebuildDisplay();
        }
    }

    public static bool KeepCurrentItemSelected {
        get; set;
    }

    public static bool Hidden {
        get;
        protected set;
    }

    public static InventoryItem CurrentlySelectedItem {
        get {
            // All static accessors assume an instance has awoken and throw otherwise; only
            // PleaseRebuildDisplay, TurnOn, TurnOff and AdjustScrollTarget check for one.
            return s_instance.m_currentlySelectedItem;
        }
        set {
            // Compared before the field is overwritten, so the event fires only on an actual
            // change.
            bool invokeEvent = value != s_instance.m_currentlySelectedItem;

            // When we turn this thing on, we're listening for input everywhere.
            if (value != null) {
                HybridInput.RegisterInterloper(s_instance);
                HybridInput.TouchscreenOffset = s_instance.m_touchscreenOffset;

                s_instance.m_inventoryItemCursorFollower.SetSpriteUV(value.m_icon);
                s_instance.m_inventoryItemCursorFollower.gameObject.SetActive(true);
                s_instance.m_inventoryItemCursorFollower.UpdatePosition();
            }
            else {
                // Only releases input routing if something was held. Clearing an empty selection
                // leaves HybridInput's interloper and offset untouched.
                if (s_instance.m_currentlySelectedItem != null) {
                    HybridInput.RegisterInterloper(null);
                    HybridInput.TouchscreenOffset = Vector2.zero;
                }

                s_instance.m_inventoryItemCursorFollower.gameObject.SetActive(false);
            }

            s_instance.m_currentlySelectedItem = value;

            if (invokeEvent && SelectedItemChanged != null) {
                SelectedItemChanged(value);
            }
        }
    }

    public static bool UsedSelectedItem {
        get; set;
    }

    public static void MouseDownOnSlot(int slotNumber) {
        s_instance.MouseDownOnSlot_Instance(slotNumber);
    }
    public static void MouseOverSlot(int slotNumber) {
        s_instance.MouseOverSlot_Instance(slotNumber);
    }

    public static void PleaseRebuildDisplay() {
        if (s_instance) {
            s_instance.RebuildDisplay();
        }
    }

    /// <summary>
    /// Animates sparkles from some transform to inside the window, then removes item from display.
    /// </summary>
    public static Coroutine AnimateItemAcquisition(InventoryItem item, Transform trans, SpriteUV uv, SpriteMaterial mat, StateVariable stateVar) {

        // Plays a sound only when clips are assigned.
        if (s_instance.m_getItemSound.Length > 0) {
            AudioManager.PlaySFX(s_instance.m_getItemSound);
        }

        // Callers may yield on this. It ends after the flight plus
        // m_retractDelayAfterItemAnimation.
        return s_instance.StartCoroutine(s_instance.AnimateItemAcquisitionCoroutine(item, trans, uv, mat, stateVar));
    }

    public static void TurnOff() {
        if (s_instance != null) {
            Hidden = true;
            PleaseRebuildDisplay();
        }
    }

    public static void TurnOn() {
        if (s_instance != null) {
            Hidden = false;
            PleaseRebuildDisplay();
        }
    }

    public static void AdjustScrollTarget(int adjustment) {
        if (s_instance) {
            // Clamps to [0, count - 1]. With an empty list, Min gives -1 and Max raises it to 0.
            s_instance.m_scrollOffset = Mathf.Max(0, Mathf.Min(s_instance.m_scrollOffset + adjustment, s_instance.m_displayList.Count - 1));
            s_instance.RebuildDisplay();
        }
    }

    public InventoryItem[] AllItems {
        get {
            if (m_itemList != null) {
                return m_itemList.m_inventoryItems;
            }
            else {
                return new InventoryItem[0];
            }
        }
    }

    public float TrayWidth {
        get {
            // For example, min 200, max 600 and a parameter of 0.25 give 300.
            return Mathf.Lerp(m_minTrayWidth, m_maxTrayWidth, InventoryTab.LargeItemSizeParameter);
        }
    }

    /// <summary>
    /// Take the SOT of the module and rebuild its internals based on the state of that.
    /// </summary>
    void RebuildInternalList() {

        // Set on quit and never cleared, since it is static. After that, every rebuild is skipped.
        if (m_ignoreRebuildRequests) {
            return;
        }

        // From our list, let's grab our current inventory items (both new and ones that are leaving).
        List<InventoryDisplayItem> toRemove = new List<InventoryDisplayItem>();

        for (int i = 0; i < m_displayList.Count; i++) {
            // Only entries with neither quantity nor seeking are removed. Seeking-only entries
            // stay in the tray.
            if (m_displayList[i].Item.Quantity == 0 && m_displayList[i].Item.Seeking == 0) {
                toRemove.Add(m_displayList[i]);
            }
            else if (m_displayList[i].Item.Quantity > 0) {
                // An item keeps its order number while its held/seeking state is unchanged. It
                // only gets a fresh number when it switches sign, so rebuilding repeatedly does
                // not reshuffle the tray.
                if (m_displayList[i].AcquirementOrder < 0) {

                    // We've filtered it below 0, and so we should record that we're the most acquired per counter.
                    m_displayList[i].AcquirementOrder = ++m_acquirementCount;
                }
            }
            else {
                if (m_displayList[i].AcquirementOrder >= 0) {
                    // We've filtered it below 0, and so we should record that we're the least acquired.
                    m_displayList[i].AcquirementOrder = -++m_acquirementCount;
                }
            }
        }

        // Permanently remove these guys from our list, and destroy them in the scene.
        m_displayList.RemoveAll(delegate(InventoryDisplayItem idi) { return toRemove.Contains(idi); });
        foreach (InventoryDisplayItem idi in toRemove) {
            Destroy(idi.gameObject);
        }

        // Make all of our new guys. Initially forget about what we already have.
        InventoryItem[] itemsToAdd = Array.FindAll(AllItems, delegate(InventoryItem item) { return item.Quantity > 0 || item.Seeking > 0; });
        foreach (InventoryItem item in itemsToAdd) {

            // Only items without a display get one. Existing displays keep their order numbers.
            if (!m_displayList.Exists(delegate(InventoryDisplayItem idi) { return item == idi.Item; })) {

                // Ok, this is turning out to be necessary. We're fed this list repeatedly from our manager, and we refresh the whole thing.
                //      We need to be able to determine what we have and what we don't have because we ARE supposed to rebuild our display on state changes.

                InventoryDisplayItem idi = Instantiate(m_itemDisplayPrefab, Vector3.zero, Quaternion.identity) as InventoryDisplayItem;
                idi.Item = item;

                // Let's snap to whatever this item has in inventory, if that exists.
                idi.SetQuantityDisplayed(item.Quantity, item.Seeking);

                // Parented here first and moved under m_itemsParent in RebuildDisplay.
                idi.transform.parent = this.transform;
                idi.NeedsFullPositionUpdate = true;

                if (item.Quantity > 0) {
                    idi.AcquirementOrder = ++m_acquirementCount;
                }
                else {
                    idi.AcquirementOrder = -++m_acquirementCount;
                }

                m_displayList.Add(idi);
            }
        }

        m_displayList.Sort(
            delegate(InventoryDisplayItem x, InventoryDisplayItem y) {
                // Sorts by AcquirementOrder, highest first. Held items (positive) come first,
                // newest on the left, and seeking-only items (negative) follow, with the most
                // recently demoted last. For example, orders 5, 2, -3 and -7 end up in exactly
                // that sequence.
                return -x.AcquirementOrder.CompareTo(y.AcquirementOrder);
            }
        );
        
        // The tooltip may point at a display that was just destroyed.
        if (toRemove.Count > 0) {
            InventoryTab.SetItemTooltip(null);            
        }

        // Rebuilt after every change to the list so that GetIDI matches it; item events for items
        // without a display are ignored.
        m_displayListByItem.Clear();
        for (int i = 0; i < m_displayList.Count; i++) {
            m_displayListByItem[m_displayList[i].Item] = m_displayList[i];
        }

        // Drops the held item once its quantity runs out.
        if (CurrentlySelectedItem != null && CurrentlySelectedItem.Quantity <= 0) {
            CurrentlySelectedItem = null;
        }

        RebuildDisplay();
    }

    /// <summary>
    /// Changes positioning etc. based on actual counts.
    /// In other words, we've been told our display list is the same as our inventory, and we need to update our graphics.
    /// </summary>
    void RebuildDisplay() {

        if (m_ignoreRebuildRequests) {
            return;
        }

        float runningWidthLeft = 0;
        float runningWidthRight = 0;
        float runningWidth = 0;

        float runningLargeWidth = 0;
        float runningSmallWidth = 0;

        for (int i = 0; i < m_displayList.Count; i++) {
            InventoryDisplayItem idi = m_displayList[i];
            
            if (idi.transform.parent != m_itemsParent) {
                idi.transform.parent = m_itemsParent;
            }

            if (m_separate) {
                if (idi.OnLeft) {
                    idi.TargetHorizontalPosition = runningWidthLeft + idi.DisplayWidth / 2f;
                    // A left item's width only counts when it will be shown, which uses the same
                    // condition as the hide check in the second loop. Hidden left items therefore
                    // take no space.
                    if (HOHintGiver.InstanceCount > 0 && idi.CollectableHere) {
                        runningWidthLeft += idi.DisplayWidth;
                    }                
                }
                else {
                    idi.TargetHorizontalPosition = runningWidthRight + idi.DisplayWidth / 2f;
                    runningWidthRight += idi.DisplayWidth;
                }
            }
            else {
                idi.TargetHorizontalPosition = runningWidth + idi.DisplayWidth / 2f;
                runningWidth += idi.DisplayWidth;
            }

            runningLargeWidth += idi.GetDisplayWidth(1);
            runningSmallWidth += idi.GetDisplayWidth(0);
        }

        if (m_separate) {
            // CRAZY WORKAROUND
            // We need to adjust our tray width. But we don't necessarily know our LargeItemSizeParameter yet, because of course
            // we need to know our current  tray width to figure that out. Not traumatizing or anything.
            InventoryTab.LargeItemSizeParameterClamp = Mathf.InverseLerp(runningSmallWidth, runningLargeWidth, m_maxTrayWidth);

            runningWidth = runningWidthLeft + runningWidthRight;

            // The tray is never narrower than TrayWidth, so the left and right groups are pushed
            // to the tray's edges rather than meeting in the middle.
            if (runningWidth < TrayWidth) {
                runningWidth = TrayWidth;
            }
        }

        // Since our xPos is what we're using to center ourself and there's a lot of laziness in item icon uv calculation
        // in icon coding, we do this whole thing after that ^... this should be moved there instead.
        for (int i = 0; i < m_displayList.Count; i++) {

            int index = i - m_scrollOffset
                ;

            InventoryDisplayItem idi = m_displayList[i];

            InventoryItem item = idi.Item;
            int q = item.Quantity;

            InventoryButton button = idi.GetComponent<InventoryButton>();
            button.m_slotNumber = index;

            if (m_separate) {
                if (idi.OnLeft) {
                    // The left group starts at the tray's left edge, -runningWidth/2.
                    idi.TargetHorizontalPosition -= runningWidth / 2;
                }
                else {
                    // The right group is shifted so that it ends at the right edge. For example,
                    // with W = 600 and R = 200, a right item at 50 moves to 50 + 300 - 200 = 150,
                    // and the group spans 100..300.
                    idi.TargetHorizontalPosition += runningWidth / 2 - runningWidthRight;
                }
            }
            else {
                // Centres the single row. For example, a total width of 300 places items between
                // -150 and 150.
                idi.TargetHorizontalPosition -= runningWidth / 2;
            }

            // The slot's current world position is refreshed on every rebuild, so a flying pickup
            // keeps homing on its slot while the tray moves or scrolls.
            m_animatingItemTarget[idi.Item] = m_displayList[i].transform.position;

            // Slot numbers are relative to the scroll offset. Anything scrolled before it, or with
            // the tray or GUI hidden, is hidden and collapsed.
            if (index < 0 || index >= m_displayList.Count || Hidden || !GameGUIManager.Visible) {
                idi.Hide();
                idi.Collapsed = true;
            }
            else {
                if (m_animatingItemCount.ContainsKey(idi.Item)) {
                    int animatingCount = m_animatingItemCount[idi.Item];
                    // Units still flying into the slot are subtracted from the shown count. For
                    // example, with q = 3 and 2 animating, the slot shows 1; with q = 2 and 2
                    // animating, it collapses until they land.
                    if (q - animatingCount == 0) {
                        idi.Hide();
                        idi.Collapsed = true;
                    }
                    else {
                        idi.Show();

                        idi.Collapsed = false;
                        idi.SetQuantityDisplayed(q - animatingCount, idi.Item.Seeking);
                    }
                }
                else if (m_currentlySelectedItem == idi.Item) {                    
                    // One unit is on the cursor, so the slot shows q - 1. At q == 1 it is hidden,
                    // but Collapsed is left as it was, so the slot's layout state is unchanged.
                    if (q == 1) {
                        idi.Hide();
                    }
                    else {
                        idi.Show();
                        idi.SetQuantityDisplayed(q - 1, idi.Item.Seeking);
                    }
                }
                else {
                    if (idi.OnLeft) {
                        if (HOHintGiver.InstanceCount == 0 || !idi.CollectableHere) {
                            idi.Hide();
                            idi.Collapsed = true;
                            idi.SetQuantityDisplayed(q, idi.Item.Seeking);
                            continue;
                        }
                    }

                    idi.Show();
                    idi.Collapsed = false;
                    idi.SetQuantityDisplayed(q, idi.Item.Seeking);                    
                }
            }
        }

        // Alter collider based on whether we're manipulatable or not - gets wonky to manage with the toggle management.
        for (int i = 0; i < m_displayList.Count; i++) {
            // Layers follow the visibility rules above, so items that are hidden or scrolled away
            // are moved to the ignore layer and drop out of input.
            if (i - m_scrollOffset < 0 || i - m_scrollOffset >= m_displayList.Count || Hidden || (m_displayList[i].OnLeft && (HOHintGiver.InstanceCount == 0 || !m_displayList[i].CollectableHere))) {
                Layer.SetLayerRecursive(m_displayList[i].gameObject, Layer.GetIgnore(m_displayList[i].gameObject));
            }
            else {
                Layer.SetLayerRecursive(m_displayList[i].gameObject, Layer.GetDefault(m_displayList[i].gameObject));
            }
        }

        for (int i = 0; i < m_displayList.Count; i++) {
            ItemManager.UpdateItemAvailability(m_displayList[i].Item);
            ItemManager.UpdateItemUsability(m_displayList[i].Item);

            if (m_displayList[i].NeedsFullPositionUpdate) {
                m_displayList[i].UpdatePosition();
            }
        }
    }

    void MouseDownOnSlot_Instance(int slotNumber) {

        if (slotNumber + m_scrollOffset >= m_displayList.Count) {
            return;
        }

        InventoryDisplayItem invDisplayItem = m_displayList[slotNumber + Mathf.FloorToInt(m_scrollOffset)];
        InventoryItem item = invDisplayItem.Item;

        //  If we're clicking the item that we're currently using, deselect it and reset to normal behaviour.
        if (CurrentlySelectedItem == item) {
            CurrentlySelectedItem = null;
        }
        else {

            if (item.Quantity > 0) {

                if (m_animatingItemCount.ContainsKey(item)) {
                    // Clicking an item whose pickup is still flying flags it, so its acquisition
                    // coroutine breaks out on its next frame and the count is released at once.
                    m_cancellingItem = item;
                }

                // Immediately use it if there's an AutoUser there and we're clicking on something with the proper intent to use it.
                if (invDisplayItem.AutoUser != null) {
                    if (invDisplayItem.AutoUser.Animate) {
                        StartCoroutine(AnimateItemUsageCoroutine(invDisplayItem));
                    }
                    else {
                        invDisplayItem.AutoUser.OnAutoUse(item);
                    }
                }
                // Normal behaviour: just set the current item.
                else {
                    CurrentlySelectedItem = item;
                }
            }
        }

        RebuildDisplay();
    }

    IEnumerator AnimateItemUsageCoroutine(InventoryDisplayItem idi) {

        GameObject go = new GameObject("Inventory Placement Actor " + idi.Item.name, new Type[] { typeof(Sprite) });
        GameObject p = (GameObject)Instantiate(m_pickupParticles);
        Sprite sprite = go.GetComponent<Sprite>();

        sprite.SpriteMaterial = idi.m_icon.m_material;
        sprite.SetSpriteUV(idi.m_icon.m_spriteUV);

        sprite.transform.position = idi.m_icon.transform.position;

        p.transform.parent = go.transform;
        p.transform.localPosition = Vector3.zero;

        Vector3 start = go.transform.position;
        Vector3 end = idi.AutoUser.transform.position;
        end.z = start.z;

        bool keepItem = idi.AutoUser.KeepItem;

        // Items that are kept are not held back from the slot count.
        if (!keepItem) {
            if (m_animatingItemCount.ContainsKey(idi.Item)) {
                m_animatingItemCount[idi.Item]++;
            }
            else {
                m_animatingItemCount[idi.Item] = 1;
            }
        }

        RebuildDisplay();

        // Called after the count was raised and the display rebuilt, so the slot already shows one
        // fewer while the copy flies.
        idi.AutoUser.OnAutoUse(idi.Item);

        float fadeTime = 0.25f;

        float duration = 0.5f;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            if (!go) {
                break;
            }
            float t = timer / duration;

            go.transform.position = Vector3.Lerp(start, end, Mathf.SmoothStep(0, 1, t));

            // True on exactly one frame, the one where the timer crosses duration - fadeTime. With
            // 0.5 and 0.25, the fade starts a quarter second in.
            if (timer > duration - fadeTime && timer - Time.deltaTime < duration - fadeTime) {
                sprite.FadeToSpriteUV(null, fadeTime);
            }

            // Waits one frame.
            yield return 1;
        }

        // Paired with the increment above. The ContainsKey check covers the dictionary having been
        // cleared on level load in the meantime.
        if (m_animatingItemCount.ContainsKey(idi.Item) && !keepItem) {
            m_animatingItemCount[idi.Item]--;
            if (m_animatingItemCount[idi.Item] == 0) {
                m_animatingItemCount.Remove(idi.Item);
            }
        }

        if (p) {
            p.transform.parent = null;
            // Stops emission but lets live particles finish before destroying them after 2
            // seconds.
            p.GetComponent<ParticleEmitter>().emit = false;
            Destroy(p, 2);
        }

        if (go) {
            Destroy(go);
        }
        RebuildDisplay();
        // The returned Coroutine finishes only after this extra delay, so callers yielding on it
        // wait through the delay too.
        yield return new WaitForSeconds(m_retractDelayAfterItemAnimation);
        yield break;
    }

    void MouseOverSlot_Instance(int slotNumber) {

        if (slotNumber + m_scrollOffset >= m_displayList.Count) {
            return;
        }

        InventoryTab.ResetAutoHideCountdown();
        InventoryTab.SetItemTooltip(m_displayList[slotNumber + Mathf.FloorToInt(m_scrollOffset)].Item);
    }

    // We call this when we acquire new stuff, it's common to both the persistent button at the start of the game
    // and ACTUAL items acquisition.
    IEnumerator AnimateItemAcquisitionCoroutine(InventoryItem item, Transform trans, SpriteUV spriteUV, SpriteMaterial material, StateVariable stateVar) {

        if (trans == null || item == null) {
            Debug.LogWarning("Can't animate item acquisition without item and transform.");
            yield break;
        }

        int quantityEffect;
        if (stateVar != null) {
            quantityEffect = item.VarQuantityEffect(stateVar);
        }
        else {
            quantityEffect = 1;
        }

        // If this item is already animating we'll add on.
        if (m_animatingItemCount.ContainsKey(item)) {
            // Pickups of the same item can overlap. The counts add up here, and each coroutine
            // subtracts only its own quantityEffect when it ends, so the entry is removed once the
            // last one finishes.
            m_animatingItemCount[item] += quantityEffect;
        }
        // If it's not, we'll create it and start it off.
        else {
            m_animatingItemCount[item] = quantityEffect;
        }

        GameObject go = new GameObject("Inventory Pickup Actor " + item.name, new Type[] { typeof(Sprite) });
        GameObject p = (GameObject)Instantiate(m_pickupParticles);
        Sprite sprite = go.GetComponent<Sprite>();

        sprite.SpriteMaterial = material;
        sprite.SetSpriteUV(spriteUV);

        sprite.transform.position = trans.position;
        sprite.transform.localScale = trans.lossyScale;
        sprite.transform.eulerAngles = trans.eulerAngles;

        p.transform.parent = go.transform;
        p.transform.localPosition = Vector3.zero;

        Vector3 startScale = go.transform.localScale;
        if (item.m_icon == null) {
            Debug.Log("The item you picked up has no icon.");
        }
        // Shrinks or grows the flying sprite to fit the icon size. For example, a 64x64 icon from
        // a 128x256 source gives min(0.5, 0.25) = 0.25.
        float scale = item.m_icon == null ? 1f : Mathf.Min(item.m_icon.size.x / spriteUV.size.x, item.m_icon.size.y / spriteUV.size.y);

        Vector3 endScale = new Vector3(scale, scale, 1);

        RebuildDisplay();

        Vector3 start = go.transform.position;
        // Throws if the item has no slot yet, because only items in m_displayList have a target.
        // The item needs quantity or seeking above zero before this coroutine reaches this line.
        start.z = m_animatingItemTarget[item].z;

        float duration = 0.75f;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            // Stops if a level load cleared the targets or the actor was destroyed.
            if (!m_animatingItemTarget.ContainsKey(item) || !go) {
                break;
            }

            // The flag is consumed by the first coroutine of this item that sees it; other
            // coroutines for the same item keep flying.
            if (m_cancellingItem == item) {
                m_cancellingItem = null;
                break;
            }

            float t = timer / duration;

            Vector3 end = m_animatingItemTarget[item];
            go.transform.position = Vector3.Lerp(start, end, Mathf.SmoothStep(0, 1, t));
            go.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.SmoothStep(0, 1, t));

            yield return 1;
        }

        if (m_animatingItemCount.ContainsKey(item)) {
            m_animatingItemCount[item] -= quantityEffect;
            if (m_animatingItemCount[item] == 0) {
                m_animatingItemCount.Remove(item);
            }
        }


        if (p) {
            p.transform.parent = null;
            p.GetComponent<ParticleEmitter>().emit = false;
            Destroy(p, 2);
        }

        if (go) {
            Destroy(go);
        }
        RebuildDisplay();

        yield return new WaitForSeconds(m_retractDelayAfterItemAnimation);
        yield break;
    }

    protected InventoryDisplayItem GetIDI(InventoryItem item) {
        InventoryDisplayItem idi;
        m_displayListByItem.TryGetValue(item, out idi);

        return idi;
    }

    public void OnStateChange() {
        RebuildInternalList();
    }

    //--------------------------------------------------
    // Interface implementations.
    //--------------------------------------------------

    public bool InputDown(Vector2 inputPosition, GameObject hitObject) {
        return false;
    }

    public bool InputDrag(Vector2 inputPosition, GameObject hitObject) {
        return false;
    }

    public bool InputUp(Vector2 inputPosition, GameObject hitObject) {

        if (CurrentlySelectedItem == null) {
            return false;
        }

        // Reset on every release while an item is held, so a stale true from an earlier release
        // never suppresses a cancel.
        UsedSelectedItem = false;

        if (hitObject != null) {


            // First let's see if there's an itemuser. If there is, we're done with our interloper listener...
            ItemUser[] itemUsers = hitObject.GetComponents<ItemUser>();
            // Returns false so the ItemUser gets this release through the normal listener path.
            if (itemUsers.Length > 0) {
                // Let's have the event itself handle this, since the inventorydisplay isn't the only thing in need of this.
                return false;
            }

            InventoryButton button = hitObject.GetComponent<InventoryButton>();

            if (button != null) {
                if (button.SlotNumber + m_scrollOffset < m_displayList.Count) {
                    if (m_displayList[button.SlotNumber + Mathf.FloorToInt(m_scrollOffset)].Item == m_currentlySelectedItem) {
                        // Releasing over the held item's own slot counts as used, so no cancel
                        // animation plays.
                        UsedSelectedItem = true;
                        return true;
                    }
                }
            }
        }

        // If we hit none of these things, clear it and handle it.
        ((IInputListener)this).InputUp(inputPosition, hitObject);
        return true;
    }

    //--------------------------------------------------
    // MonoBehaviour
    //--------------------------------------------------

    /// <summary>
    /// Singleton. Relies on Instance as the SOT and initializes some events.
    /// </summary>
    void Awake() {
        // A second instance still registers with ProfileManager and the item events, but
        // s_instance keeps the first.
        if (s_instance != null) {
            Debug.LogWarning("Multiple instances of InventoryDisplay singleton.");
        }
        else {
            s_instance = this;
        }

        ProfileManager.RegisterDependent(this);

        ItemManager.ItemAvailabilityChanged += SetItemAvailability;
        ItemManager.ItemUsabilityChanged += SetItemUsability;
    }

    public void SetItemAvailability(InventoryItem item, ItemDispenser dispenser, ItemManager.ItemStatus status) {
        InventoryDisplayItem idi = GetIDI(item);
        if (idi) {
            idi.SetItemAvailability(item, dispenser, status);
        }
    }

    public void SetItemUsability(InventoryItem item, ItemUser user, ItemManager.ItemStatus status) {
        InventoryDisplayItem idi = GetIDI(item);
        if (idi) {
            idi.SetItemUsability(item, user, status);
        }
    }

    bool HasImmediatelyUsableItem() {

        foreach (InventoryDisplayItem idi in m_displayList) {
            if (idi.SparklingBlue) {
                return true;
            }
        }

        return false;
    }

    public void ProfileReset() {
        PleaseRebuildDisplay();
    }

    void OnLevelWasLoaded() {
        // Running pickup coroutines notice the missing target and stop.
        m_animatingItemTarget.Clear();
        m_animatingItemCount.Clear();
    }

    void Start() {
        HybridInput.AddListener(this);

        // Subscribe to all of our items' enablers and disablers to get callbacks when something changes.
        for (int i = 0; i < AllItems.Length; i++) {
            InventoryItem item = AllItems[i];
            if (item == null) {
                Debug.LogError("There's a null item in the inventory display item list. List needs to be rebuilt.");
            }
            else {


                if (item.m_enablers == null) {
                    Debug.LogError("No enablers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_enablers.Length; j++) {
                        StateManager.Subscribe(item.m_enablers[j], this);
                    }
                }

                if (item.m_disablers == null) {
                    Debug.LogError("No disablers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_disablers.Length; j++) {
                        StateManager.Subscribe(item.m_disablers[j], this);
                    }
                }

                if (item.m_seekers == null) {
                    Debug.LogError("No seekers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_seekers.Length; j++) {
                        StateManager.Subscribe(item.m_seekers[j], this);
                    }
                }

                if (item.m_intEnablers == null) {
                    Debug.LogError("No enablers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_intEnablers.Length; j++) {
                        StateManager.Subscribe(item.m_intEnablers[j], this);
                    }
                }

                if (item.m_intDisablers == null) {
                    Debug.LogError("No disablers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_intDisablers.Length; j++) {
                        StateManager.Subscribe(item.m_intDisablers[j], this);
                    }
                }

                if (item.m_intSeekers == null) {
                    Debug.LogError("No seekers for " + item.name);
                }
                else {
                    for (int j = 0; j < item.m_intSeekers.Length; j++) {
                        StateManager.Subscribe(item.m_intSeekers[j], this);
                    }
                }
            }
        }

        RebuildInternalList(); // Render it out the first time.
    }

    void Update() {

        // Sizes and positions update every frame, followed by a full display rebuild.
        for (int i = 0; i < m_displayList.Count; i++) {
            InventoryDisplayItem idi = m_displayList[i];
            idi.UpdateSize();
            idi.UpdatePosition();
        }

        RebuildDisplay();
    }

    void OnApplicationQuit() {
        m_ignoreRebuildRequests = true;
    }
}
