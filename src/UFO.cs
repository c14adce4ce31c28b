/*
 * Shows a flying saucer at random intervals and rewards taps on it. Scheduling starts at init once
 * the tutorial is cleared, or else on TutorialClear. Each Show schedules the next one, activates
 * the object and plays "play" with the normal or event skin. A tap on its collider while it plays
 * opens an advertisement dialog for the normal skin, or grants three random event drops for any
 * other skin. After a tap, or when the animation completes, the saucer is hidden and marked not
 * playing.
 */
using UnityEngine;
using DorroNo;
using HedgehogTeam.EasyTouch;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine.Events;

using Spine;
using Spine.Unity;

public class UFO : XBehaviour
{
  /// <summary>
  /// Guards Show against overlapping flights; cleared on tap and on animation completion.
  /// </summary>
  private bool m_isPlaying;
  private SkeletonAnimation m_spine;
  private DropBoxItems m_eventDropbox;

  [SpineSkin("", "", true)]
  public string eventSkinName = "christmas";

  /// <summary>
  /// Copied into m_eventDropbox once in OnInit, so edits to this list after init do not affect
  /// drops.
  /// </summary>
  [LabelText("Event Drop")]
  public List<DropBoxItem> eventDrops = new List<DropBoxItem> {
    new DropBoxItem(10, 4101001, 15, 30),
    new DropBoxItem(10, 4101002, 15, 30),
    new DropBoxItem(10, 4101003, 10, 30),
    new DropBoxItem(10, 4101004, 7, 20),
    new DropBoxItem(10, 4101005, 5, 20),
    new DropBoxItem(10, 4101006, 5, 10),
    new DropBoxItem(10, 4101007, 3, 8),
    new DropBoxItem(10, 4101008, 1, 5),
  };

  [DisableInEditorMode, ButtonAttribute(ButtonSizes.Small)]
  public void Show()
  {
    if (m_isPlaying)
    {
      return;
    }
    SetupShowTime();
    m_isPlaying = true;
    gameObject.SetActive(true);
    // Clearing the name first makes the "play" assignment restart the animation even if it was the
    // last one played.
    m_spine.AnimationName = null;
    m_spine.AnimationName = "play";

    if (GameApp.User.IsPlayingEventStage())
    {
      m_spine.Skeleton.SetSkin(eventSkinName);
    }
    else
    {
      m_spine.Skeleton.SetSkin("ufo");
    }
  }

  protected override void OnInit()
  {
    m_spine = GetComponent<SkeletonAnimation>();
    // Hidden until the first scheduled Show.
    gameObject.SetActive(false);
    EasyTouch.On_TouchStart += OnTouchStart;
    if (GameApp.User.IsClearTutorial())
    {
      SetupShowTime();
    }
    else
    {
      AddEventListener(GameEventEnum.TutorialClear, HandleTutorialClear);
    }
    AddEventListener(GameEventEnum.GoEventStage, HandleEnterEventStage);
    AddEventListener(GameEventEnum.ExitEventStage, HandleExitEventStage);
    m_spine.Skeleton.SetSkin("ufo");
    m_eventDropbox = new DropBoxItems();
    foreach (var item in eventDrops)
    {
      m_eventDropbox.AddItem(item);
    }
  }

  protected override void OnRelease()
  {
    EasyTouch.On_TouchStart -= OnTouchStart;
    base.OnRelease();
  }

  void HandleEnterEventStage(object sender, GameEventArgs e)
  {
    m_spine.Skeleton.SetSkin("christmas");
  }

  void HandleExitEventStage(object sender, GameEventArgs e)
  {
    m_spine.Skeleton.SetSkin("ufo");
  }

  void OnTouchStart(Gesture gesture)
  {
    Vector3 wp = UICamera.mainCamera.ScreenToWorldPoint(gesture.position);
    // Only this saucer's collider counts as a hit, and only while it is flying.
    var hit = Physics2D.OverlapPoint(wp);

    if (m_isPlaying && hit != null && hit.transform.IsChildOf(transform))
    {
      GameApp.User.ServerData.AddEventQuestValue(7100001);
      // The current skin name decides the reward: "ufo" means normal play, and any other skin
      // means the event reward.
      if (m_spine.Skeleton.Skin.Name == "ufo")
      {
        DlgAdvertisement.OpenForUFO(GameApp.User.Hero.Level, GameApp.User.Drill.Level, null);
        m_spine.AnimationName = null;
        m_isPlaying = false;
        gameObject.SetActive(false);
      }
      else
      {
        // event ufo
        var items = new List<ShopRewardItem>();
        // Three independent picks; the same item can come up more than once.
        for (int i = 0; i < 3; i++) {
            var pick = m_eventDropbox.RandomPick();
            var itemID = pick.ItemID;
            var count = Random.Range(pick.CountMin, pick.CountMax);
            items.Add(new ShopRewardItem(itemID, count));
        }

        var eventID = (int)GameEventEnum.UFOEventReward;

        var args = new GameEventArgs();
        args.Add("Items", items.ToArray());
        SendEvent(eventID, args);

        ShopRewardPopup.Show(items.ToArray(), null);
        
        m_spine.AnimationName = null;
        m_isPlaying = false;
        gameObject.SetActive(false);
      }
    }
  }

  protected void Start()
  {
    m_spine.state.Event += HandleSpineEvent;
    m_spine.state.Complete += HandleSpineAnimationComplete;
  }

  /// <summary>
  /// Any completed track ends the flight and hides the saucer.
  /// </summary>
  void HandleSpineAnimationComplete(TrackEntry entry)
  {
    m_isPlaying = false;
    gameObject.SetActive(false);
  }

  protected virtual void HandleSpineEvent(TrackEntry entry, Spine.Event e)
  {
    var eventName = e.ToString();
    if (eventName == "wink")
    {
      SendEvent(GameEventEnum.UFOWink);
    }
  }

  void HandleTutorialClear(object sender, GameEventArgs e)
  {
    SetupShowTime();
  }

  void SetupShowTime()
  {
    // Integer Random.Range gives 15 to 29, so the delay is 150 to 290 seconds in steps of 10.
    float delaySeconds = (int)UnityEngine.Random.Range(15, 30) * 10;
    Invoke("Show", delaySeconds);
  }
}
