/*
 * Runs a horizontal carousel of this object's children, spaced interval apart with the centre item
 * at local x = 0. While dragging, Update moves visible items with the mouse and samples a flick
 * speed. OnDragRelease passes that speed to the Slide coroutine, which coasts to a stop and may
 * start MoveTo to ease the centre back to 0. After each move, Scale, Clip and JudgeCenter refresh
 * size, edge cropping and centre index. Hidden items leave no gap, so positions and centerIndex
 * count visible items only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideController : MonoBehaviour
{
    /// <summary>
    /// Seconds between flick-speed samples during a drag.
    /// </summary>
    private const float SPEED_DETECT_INTERVAL = 0.02f;  // v=distance/time
    public bool enableSlide = true; // 整体开关
	public float interval = 100;	// 元素间隔
	public float inertia = 5;       // 惯性（速度）
	public float resistance = 1;    // 摩擦力（速度折减）
	public bool slideToCenter;      // 滑动停止后自动居中
	public float commonScale = 1;   // 普通比例
	public float centerScale = 1;   // 中心比例
	public bool itemClip;           // 是否裁剪
	public float clipWidth = 50;    // 裁剪宽度
	public float clipLeft = -500;   // 左裁剪边
	public float clipRight = 500;   // 右裁剪边

	/// <summary>
	/// Cap on the flick speed, in units moved per frame of sliding.
	/// </summary>
	private float maxSpeed = 30; // 运动速度上限
	
	private List<Transform> items;
	private bool[] itemVisible;
	private Transform firstItem;
	/// <summary>
	/// Number of visible items; SetItemVisible recounts it.
	/// </summary>
	private int itemCount;          // 比较实用
	private bool dragFlag;
	private float itemPos;          // 第一个元素原始位置
	private float mousePos;         // 鼠标原始位置
	private float slideSpeed;       // 滑动速度
	private float detectTimer;      // 速度检测时间
	private float detectPosition;   // 上一个速度检测时具有参考值的位置
	private int centerIndex;        // 当前中心元素的下标
	private float centerLeft;       // 中心元素矩形域左边界
	private float centerRight;      // 右边界

	/// <summary>
	/// Acts only between OnDragDown and OnDragRelease.
	/// </summary>
	void Update()
	{
        if (enableSlide && dragFlag) // 拖动检测并处理
        {
            // Counts visible items only, so hidden ones leave no gap.
            int i = 0;  // 用于实时连续的位置调整
            for (int count = 0; count < items.Count; count++)
            {
                if (itemVisible[count])
                {
                    Vector3 pos = items[count].localPosition;
                    // Visible item i sits at the first item's drag-start x, plus i intervals, plus
                    // how far the mouse has moved since the drag began.
                    pos.x = itemPos + interval * i + Input.mousePosition.x - mousePos;
                    pos.z = -0.001f;
                    items[count].localPosition = pos;
                    Scale(items[count]);
                    if (itemClip)
                    {
                        Clip(items[count]);
                    }
                    i++;
                }
            }
            JudgeCenter();

            // Example: the mouse moving 10 pixels since the last sample with inertia 5 gives 10 ×
            // 5 × 0.3 = 15; anything beyond ±30 is clamped to maxSpeed with its sign kept.
            if (detectTimer <= 0) // 速度检测
            { // v=distance/time
                slideSpeed = (Input.mousePosition.x - detectPosition) * inertia * 0.3f;
                if (Mathf.Abs(slideSpeed) > maxSpeed)
                {
                    slideSpeed = maxSpeed * Mathf.Sign(slideSpeed);
                }
                detectPosition = Input.mousePosition.x;
                detectTimer = SPEED_DETECT_INTERVAL;
            }
            detectTimer -= tk2dUITime.deltaTime;
        }
    }

    /// <summary>
    /// Collects the children in hierarchy order, marks all visible and places child j at (j -
    /// centerIndex) × interval so the centre child sits at 0. items[0] is read, so at least one
    /// child is needed; an existing itemVisible array is reused as is.
    /// </summary>
    public void Init()   // 初始化数据（Start）
    {
        // 初始化列表
        items = new List<Transform>();
        itemCount = 0;
        foreach (Transform item in transform)
        {
            items.Add(item);
            itemCount++;
        }
        firstItem = items[0];
        if (itemVisible == null)
        {
            itemVisible = new bool[items.Count];
        }
        for (int i = 0; i < items.Count; i++)
        {
            itemVisible[i] = true;
        }
        if (centerIndex >= itemCount)
        {
            centerIndex = itemCount - 1;
        }
        // Window of scroll offsets that keeps the current centre: with interval 100 and
        // centerIndex 2, offsets 150 to 250.
        centerLeft = interval * (centerIndex - 0.5f);
        centerRight = interval * (centerIndex + 0.5f);

        // 初始化位置与大小
        int j = 0;
        for (int count = 0; count < items.Count; count++)
        {
            Vector3 pos = new Vector3((j - centerIndex) * interval, 0, -0.001f);
            items[count].localPosition = pos;
            Scale(items[count]);
            if (itemClip)
            {
                Clip(items[count]);
            }
            j++;
        }
    }

    /// <summary>
    /// After toggling one item, recounts visible items, finds the first visible one, and re-lays
    /// out through SetCenter. With nothing visible firstItem stays null, so dragging, Slide's final
    /// easing and JudgeCenter do nothing.
    /// </summary>
    public void SetItemVisible(int index, bool visible)
    {
        itemVisible[index] = visible;
        items[index].gameObject.SetActive(visible);

        firstItem = null;
        itemCount = 0;
        bool foundFirst = false;
        for (int count = 0; count < items.Count; count++)
        {
            if (itemVisible[count])
            {
                itemCount++;
                if (!foundFirst)
                {
                    firstItem = items[count];
                    foundFirst = true;
                }
            }
        }
        SetCenter(centerIndex);
    }

    /// <summary>
    /// Sets each sprite from the text after the first underscore in the object's name, adding
    /// "Gray" when disabled; "Btn_Stage1" gives "Stage1" or "Stage1Gray". A name with no underscore
    /// is used whole.
    /// </summary>
    public void EnableItems(bool enable)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (enable)
            {
                items[i].GetComponent<tk2dClippedSprite>().SetSprite(items[i].name.Substring(items[i].name.IndexOf("_") + 1));
            }
            else
            {
                items[i].GetComponent<tk2dClippedSprite>().SetSprite(items[i].name.Substring(items[i].name.IndexOf("_") + 1) + "Gray");
            }
        }
    }

    private void OnDragDown()  // 拖动操作的一系列初始化
    {
        if (!enableSlide || firstItem == null)
        {
            return;
        }
        // detectTimer 0 below makes the next Update take a speed sample at once.
        itemPos = firstItem.localPosition.x;
        mousePos = Input.mousePosition.x;
        detectPosition = mousePos;
        detectTimer = 0;
        // Stopping by name works because both coroutines are started by name; a new drag cancels
        // any coasting or easing in progress.
        StopCoroutine("Slide");
        StopCoroutine("MoveTo");
        dragFlag = true;
    }

    private void OnDragRelease()  // 拖动操作的滑行开启
    {
        if (dragFlag)
        {
            dragFlag = false;
            StartCoroutine("Slide", slideSpeed);
        }
    }

    /// <summary>
    /// Each frame shifts visible items by speed, then lowers the size of speed by resistance × 10
    /// while keeping its sign, stopping once it is below 1. Example: speed 30 and resistance 1 move
    /// 30, 20 and 10 units, then stop.
    /// </summary>
    private IEnumerator Slide(float speed)  // 滑行过程
    {
        while (speed != 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (itemVisible[i])
                {
                    items[i].Translate(speed, 0, 0);
                    Scale(items[i]);
                    if (itemClip)
                    {
                        Clip(items[i]);
                    }
                }
            }
            JudgeCenter();
            // 线性减速
            speed = Mathf.Max(Mathf.Abs(speed) - resistance * 10, 0) * Mathf.Sign(speed);
            if (Mathf.Abs(speed) < 1) // 当速度趋于0时（小于1时）退出循环
            {
                break;
            }
            yield return 0;
        }

        if (firstItem == null)
        {
            yield break;
        }

        // Eases back so the centre item sits at x = 0, always with slideToCenter, else only when the
        // row went past its first or last item.
        if (slideToCenter || (firstItem.localPosition.x > 0 || firstItem.localPosition.x < -(itemCount - 1) * interval))
        {
            // Visible item j ends at toPos + j × interval, so this target puts item centerIndex at
            // 0.
            StartCoroutine("MoveTo", (0 - centerIndex * interval));
        }
    }

    /// <summary>
    /// Eases the first visible item from its current x to toPos over one second of tk2dUITime with
    /// a sine ease-out, fastest at the start; item j follows at j × interval. The final pass snaps
    /// items exactly onto the target, which the last eased frame stops short of.
    /// </summary>
    private IEnumerator MoveTo(float toPos)  // 移动到某个指定位置
    {
        if (firstItem == null)
        {
            yield break;
        }

        Vector3 pos = Vector3.zero;
        int i = 0, j = 0;
        float fromPos = firstItem.localPosition.x;
        float duration = 1;
        float timer = 0;
        while (timer < duration)
        {
            float percent = Mathf.Clamp01(timer / duration);
            percent = Mathf.Sin(percent * Mathf.PI * 0.5f);

            float current = Mathf.Lerp(fromPos, toPos, percent);
            for (i = 0, j = 0; i < items.Count; i++)
            {
                if (itemVisible[i])
                {
                    pos = items[i].localPosition;
                    pos.x = current + j * interval;
                    pos.z = -0.001f;
                    items[i].localPosition = pos;
                    Scale(items[i]);
                    if (itemClip)
                    {
                        Clip(items[i]);
                    }
                    j++;
                }
            }
            JudgeCenter();
            yield return 0;
            timer += tk2dUITime.deltaTime;
        }
        for (i = 0, j = 0; i < items.Count; i++)
        {
            if (itemVisible[i])
            {
                pos = items[i].localPosition;
                pos.x = toPos + j * interval;
                pos.z = -0.001f;
                items[i].localPosition = pos;
                Scale(items[i]);
                if (itemClip)
                {
                    Clip(items[i]);
                }
                j++;
            }
        }
        JudgeCenter();
    }

    /// <summary>
    /// Example: clipWidth 50 at scale 1, x 490 and clipRight 500 put the right edge at 515, 15
    /// over, so clipTopRight.x = 1 - 15/50 = 0.7. The left side sets clipBottomLeft.x to the hidden
    /// fraction; an item fully inside resets both corners.
    /// </summary>
    private void Clip(Transform transform)  // 裁剪过程
    {
        float width = clipWidth * transform.localScale.x;
        if (transform.localPosition.x + width / 2 > clipRight)
        {
            float uv = 1 - Mathf.Clamp01((transform.localPosition.x + width / 2 - clipRight) / width);
            transform.GetComponent<tk2dClippedSprite>().clipTopRight = new Vector2(uv, 1);
        }
        else if (transform.localPosition.x - width / 2 < clipLeft)
        {
            float uv = Mathf.Clamp01((clipLeft - transform.localPosition.x + width / 2) / width);
            transform.GetComponent<tk2dClippedSprite>().clipBottomLeft = new Vector2(uv, 0);
        }
        else
        {
            transform.GetComponent<tk2dClippedSprite>().clipBottomLeft = Vector2.zero;
            transform.GetComponent<tk2dClippedSprite>().clipTopRight = Vector2.one;
        }
    }

    /// <summary>
    /// Clamps the index to the last visible item, rebuilds the centre window and snaps visible
    /// items into place around it without animation.
    /// </summary>
    private void SetCenter(int center)  // 设置中心元素下标
    {
        centerIndex = center;
        if (centerIndex >= itemCount)
        {
            centerIndex = itemCount - 1;
        }
        centerLeft = interval * (centerIndex - 0.5f);
        centerRight = interval * (centerIndex + 0.5f);
        int j = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (itemVisible[i])
            {
                Vector3 pos = new Vector3((j - centerIndex) * interval, 0, -0.001f);
                items[i].localPosition = pos;
                Scale(items[i]);
                if (itemClip)
                {
                    Clip(items[i]);
                }
                j++;
            }
        }
    }

    /// <summary>
    /// Compares the scroll offset (minus the first item's x) with the centre window and moves
    /// centerIndex at most one item per call, staying within 0 to itemCount - 1. Example: interval
    /// 100, centerIndex 2, first item at -260: offset 260 &gt; 250, so the centre becomes 3.
    /// </summary>
    private void JudgeCenter() // （主观给的中心判定，用于刷新中心）
    {
        if (firstItem == null)
        {
            return;
        }
        if (centerIndex > 0) // 向左
        {
            if (0 - firstItem.localPosition.x < centerLeft)
            {
                centerIndex--;
                centerLeft = interval * (centerIndex - 0.5f);
                centerRight = interval * (centerIndex + 0.5f);
            }
        }
        if (centerIndex < itemCount - 1) // 向右
        {
            if (0 - firstItem.localPosition.x > centerRight)
            {
                centerIndex++;
                centerLeft = interval * (centerIndex - 0.5f);
                centerRight = interval * (centerIndex + 0.5f);
            }
        }
    }

    /// <summary>
    /// t = |x| / interval / 2, and Mathf.Lerp clamps t to 1: with interval 100, x 0 gives
    /// centerScale, x 100 the midpoint, and x 200 or beyond commonScale. Only x and y scale.
    /// </summary>
    public void Scale(Transform transform)  // 根据元素位置调整元素大小
    {
        float distance = Mathf.Abs(transform.localPosition.x) / interval / 2;
        float scale = Mathf.Lerp(centerScale, commonScale, distance);
        transform.localScale = new Vector3(scale, scale, 1);
    }
}
