/*
 * Keeps a fixed pool of segment bars and hands them out to destroyable components. The constructor
 * builds all bars up front as children of this clip. TryToBindLabelBar binds the first free bar,
 * and GetBarByComponent finds a bound bar. Update refreshes the type of taken bars and hides the
 * whole clip while either player's circle menu is open.
 */
using System.Collections.Generic;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class SegmentBarManager : DisplayClip
    {
        /// <summary>
        /// The constructor argument replaces this default; no bars are created or removed after
        /// construction.
        /// </summary>
        private int maxCapacity_ = 50;

        public bool IsDetectingObjectType { get { return detectingObjectType_; } set { detectingObjectType_ = value; } }
        private bool detectingObjectType_ = true;

        List<SegmentBar> bars_;

        GameWorld currentWorld_;
        LevelManager levelMgr_;

        public SegmentBarManager(DisplayStage stage, GameWorld world, LevelManager levelMan, int maxCapacity)
            : base(stage)
        {
            maxCapacity_ = maxCapacity;
            currentWorld_ = world;
            levelMgr_ = levelMan;
            bars_ = new List<SegmentBar>();
            // Every bar gets the same three full clips keyed First, Second and Third; binding
            // later picks First or Second.
            for (int i = 0; i < maxCapacity_; ++i)
            {
                SegmentBar bar = new SegmentBar(20, stage, world);
                Dictionary<PushOverBar.ActiveFullClip, string> clips = new Dictionary<PushOverBar.ActiveFullClip, string>();
                clips.Add(PushOverBar.ActiveFullClip.First, "life_bar_enemies");
                clips.Add(PushOverBar.ActiveFullClip.Second, "life_bar_players");
                clips.Add(PushOverBar.ActiveFullClip.Third, "life_bar_gun");
                bar.InitBar("life_bar_foreground", "life_bar_background", clips, "", "life_bar_indicator_1000");
                AddChild(bar);
                bars_.Add(bar);
            }

            DynaOpacity.InitializeLinear(5, true);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
        }

        /// <summary>
        /// Hides or shows the clip through its opacity alone; bar bindings are kept either way.
        /// </summary>
        public void Show(bool show)
        {
            DynaOpacity.SetValue(show ? 1 : 0);
        }

        /// <summary>
        /// Requires levelMgr_ with both players set, since it reads their circle menus without
        /// checks. The clip is visible only when neither menu is visible.
        /// </summary>
        protected void VisibilityUpdate()
        {
            bool visible = true;

            CircleMenu cm1 = levelMgr_.Player1.GetCircleMenu();
            CircleMenu cm2 = levelMgr_.Player2.GetCircleMenu();

            if (cm1 != null && cm1.IsVisible) visible = false;
            if (cm2 != null && cm2.IsVisible) visible = false;

            Show(visible);
        }

        protected override void Update(Engine.Framework.UpdateEventArgs e)
        {
            base.Update(e);

            // When detection is off this also skips VisibilityUpdate, so the clip keeps whatever
            // opacity it last had.
            if (!IsDetectingObjectType) return;

            foreach (SegmentBar bar in bars_)
            {
                if (bar.Taken)
                {
                    bar.CheckBarType();
                }
            }

            VisibilityUpdate();
        }

        /// <summary>
        /// Scans all bars once and remembers the first untaken bar. If any bar is already bound to
        /// this component, the scan stops and nothing is bound, so a component never gets two bars.
        /// When the pool is full nothing happens.
        /// </summary>
        public void TryToBindLabelBar(DestroyableComponent component, SegmentBar.SegmentBarMechanics mechanics, SegmentBar.SegmentBarVisuals visuals, float maxValue)
        {
            bool found = false;
            SegmentBar foundBar = null;
            foreach (SegmentBar bar in bars_)
            {
                if (bar.BoundComponent == component)
                {
                    found = false;
                    break;
                }

                if (!bar.Taken)
                {
                    if (foundBar == null)
                    {
                        foundBar = bar;
                        found = true;
                    }
                }
            }

            if (found)
            {
                DestroyableComponent player1 = null;
                DestroyableComponent player2 = null;

                if (levelMgr_ != null)
                {
                    player1 = levelMgr_.Player1;
                    player2 = levelMgr_.Player2;
                }

                // Without a level manager, no component counts as a player.
                bool isPlayer = (player1 == component || player2 == component);

                foundBar.BindComponent(component, isPlayer, mechanics, visuals, maxValue);
                // Zombie components show the First clip and all others the Second; Third is never
                // chosen here.
                foundBar.SetActiveFullClipLayer(component.IsZombie ? 
                    PushOverBar.ActiveFullClip.First : PushOverBar.ActiveFullClip.Second);
            }
        }

        public void TryToBindLabelBar(DestroyableComponent component)
        {
            TryToBindLabelBar(component, SegmentBar.SegmentBarMechanics.Default,
                SegmentBar.SegmentBarVisuals.Default, 0);
        }

        public SegmentBar GetBarByComponent(DestroyableComponent component)
        {
            foreach (SegmentBar bar in bars_)
            {
                if (bar.BoundComponent == component)
                {
                    return bar;
                }
            }
            return null;
        }
    }
}
