/*
 * Checks small scene behaviours after running frames: a window title copied to a second label, a
 * focus sprite swap, an object turning about an axis, a shadow held at a fixed height under a
 * raised parent, Loom's hand-off between a pool thread and the main thread, the level-up reward
 * popup and InstancePool's lookup of live objects by type.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneTests : GameTest
    {
        /// <summary>
        /// An empty subclass, so pool lookups use a type that only this test adds to the scene.
        /// </summary>
        public class Pooled : InstanceBehaviour
        {
        }

        [Fact]
        public void SceneBehavioursCopyTitlesSwapFocusSpritesTurnAndPinShadows()
        {
            UILabel source = Add<UILabel>();
            UILabel copy = Add<UILabel>();
            source.text = "Garage";
            UIWindowTitle title = source.gameObject.AddComponent<UIWindowTitle>();
            typeof(UIWindowTitle).GetField("title1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(title, copy);
            UIInputFocus focus = Add<UISprite>().gameObject.AddComponent<UIInputFocus>();
            focus.normalSprite = "normal";
            focus.selectedSprite = "selected";
            rotate turning = Add<rotate>();
            // After ten frames the test expects forward along +x, a quarter turn about y.
            turning.axis = new Vector3(0, 90, 0);
            GameObject car = new GameObject("Car");
            car.transform.position = new Vector3(0, 5, 0);
            ShadowBob shadow = Add<ShadowBob>();
            shadow.transform.parent = car.transform;
            // Parent at height 5 with the shadow 1 below and 2 ahead; the test expects world
            // height 0.1 regardless of the parent, with z kept at 2.
            shadow.transform.localPosition = new Vector3(0, -1, 2);

            Frames(10);
            // Selected after the frames, so the sprite's Start has already run.
            focus.gameObject.SendMessage("OnSelect", true);

            Assert.Equal("Garage", copy.text);
            Assert.Equal("selected", focus.target.spriteName);
            Assert.Equal(1f, turning.transform.forward.x, 3);
            Assert.Equal(0.1f, shadow.transform.position.y, 3);
            Assert.Equal(2f, shadow.transform.position.z, 3);
        }

        [Fact]
        public void WorkRunsOnAPoolThreadAndItsResultComesBackInLoomsUpdate()
        {
            Add<Loom>();
            int main = Environment.CurrentManagedThreadId, worker = 0, back = 0, then = 0;
            Exception fault = null;
            TaskCompletionSource<bool> cloud = new TaskCompletionSource<bool>();
            // Attached before the task faults, so it runs once the worker sets the exception; the
            // test expects it on the main thread with the TimeoutException as inner exception.
            cloud.Task.OnMainThread().Then(t =>
            {
                fault = t.Exception.InnerException;
                then = Environment.CurrentManagedThreadId;
            });

            Loom.RunAsync(() =>
            {
                worker = Environment.CurrentManagedThreadId;
                Loom.QueueOnMainThread(() => back = Environment.CurrentManagedThreadId);
                cloud.SetException(new TimeoutException());
            });
            // Pumps frames until both main-thread callbacks have recorded a thread id.
            RunUntil(() => back != 0 && then != 0);

            Assert.NotEqual(main, worker);
            Assert.Equal(main, back);
            Assert.Equal(main, then);
            Assert.IsType<TimeoutException>(fault);
        }

        [Theory]
        [InlineData(GoldForLevelupAmount.RewardType.LEVELUP, 5)]
        [InlineData(GoldForLevelupAmount.RewardType.MISSION_REWARD, 0)]
        public void TheRewardPopupCreditsOnlyALevelUpsPremium(GoldForLevelupAmount.RewardType type, int credited)
        {
            int before = DataModel.PlayerInfo.PremiumGold;

            // Only the LEVELUP case is expected to add the 5 premium.
            GoldForLevelupAmount.Show(0, 5, type);

            Assert.Equal(before + credited, DataModel.PlayerInfo.PremiumGold);
        }

        [Fact]
        public void TheFirstLiveObjectOfATypeIsPooledUntilItIsDestroyed()
        {
            Pooled first = Add<Pooled>();
            Pooled second = Add<Pooled>();
            // Taken while both objects are alive; the pool is expected to hand back the first one
            // added.
            Pooled held = InstancePool.Get<Pooled>();

            UnityEngine.Object.Destroy(second.gameObject);
            Assert.Same(first, InstancePool.Get<Pooled>());
            // Destroying the second object left the first pooled; after the first is destroyed no
            // Pooled object is returned, while PlayerInfo resolves to the DataModel instance.
            UnityEngine.Object.Destroy(first.gameObject);

            Assert.Same(first, held);
            Assert.Null(InstancePool.Get<Pooled>());
            Assert.Same(DataModel.PlayerInfo, InstancePool.Get<PlayerInfo>());
        }
    }
}
