/*
 * Tests the garage scene built by hand: item prefabs registered where AssetsLoader looks, the
 * scene's managers, list and panels wired up, then driven by tab clicks, list moves and buy or
 * install buttons. Car and Paint make catalogue items with their prefabs; Garage writes the
 * downloaded-id file, builds the scene and runs one frame; Open clicks a type's tab. Centred and
 * Panel read back the centred item and the single active cost panel, while DataModel's static
 * player and inventory hold the money and ownership checked after each step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObreDor;
using ObreDor.Constants;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The garage as its scene holds it: item prefabs where AssetsLoader looks (Garage/Type/id), the
    /// catalogue, the car preview, the item list with its centring, the buy, cost and header panels.
    /// </summary>
    public class GarageTests : GameTest
    {
        /// <summary>
        /// tierColors is indexed by a car's rank minus one, so rank 2 shows Red; White is also
        /// every new car body's starting paint.
        /// </summary>
        private static readonly Color White = new Color(1, 1, 1, 1), Red = new Color(1, 0, 0, 1), Blue = new Color(0, 0, 1, 1);
        private GarageManager manager;
        private GarageCarController garage;
        private ScrollViewLoader list;
        private BuyButton buy;
        private BuyCostView cost;
        private GarageTopText header;

        /// <summary>
        /// Getters rather than cached fields, so a test that drops DataModel's inventory reads the
        /// reloaded one.
        /// </summary>
        private static PlayerInfo Player { get { return DataModel.PlayerInfo; } }
        private static CarBuyableItem MyCar { get { return DataModel.Inventory.CurrentCar; } }

        /// <summary>
        /// The path comes from AssetsLoader itself, so the registration matches wherever it looks
        /// for that id; the view is added to the same prefab object afterwards.
        /// </summary>
        private static T Prefab<T>(string id) where T : BuyableItemView
        {
            GameObject prefab = EngineHost.NewPrefab(id);
            EngineHost.RegisterResource(AssetsLoader.GetFileName(id, AssetsLoader.GetItemDirectory(id)), prefab);
            return prefab.AddComponent<T>();
        }

        /// <summary>A car and its body: a "body" renderer with a paint material and four wheel locators.</summary>
        private static CarBuyableItem Car(string id, int gold, int rank = 1)
        {
            CarBuyableItemView view = Prefab<CarBuyableItemView>(id);
            // The label drops the three-letter prefix: CarCamaro becomes Camaro, which the header
            // shows as CAMARO.
            view.label = id.Substring(3);
            // prefabName points at the body prefab registered below under Garage/Car/<id>Body.
            view.item = new CarBuyableItem { id = id, gold = gold, rank = rank, prefabName = id + "Body", MaxSpeed = 200 };
            GameObject body = EngineHost.NewPrefab(id + "Body");
            CarResources resources = body.AddComponent<CarResources>();
            GameObject mesh = new GameObject("body");
            mesh.transform.parent = body.transform;
            // The renderer shares the resources' bodyMaterial, so a paint change made on
            // bodyMaterial is what the tests read back with GetColor.
            resources.bodyMaterial = new Material(Shader.Find("Car")) { name = "Paint" };
            resources.bodyMaterial.SetColor("_Color", White);
            mesh.AddComponent<Renderer>().materials = new[] { resources.bodyMaterial };
            resources.carVisuals = body.AddComponent<CarVisuals>();
            // Every public field of CarVisuals, the four wheel locators, gets a new transform
            // under the body, giving rims a place to go.
            foreach (FieldInfo wheel in typeof(CarVisuals).GetFields())
            {
                wheel.SetValue(resources.carVisuals, new GameObject(wheel.Name).transform);
                ((Transform)wheel.GetValue(resources.carVisuals)).parent = body.transform;
            }
            EngineHost.RegisterResource("Garage/Car/" + id + "Body", body);
            return view.item;
        }

        private static ColorBuyableItem Paint(string id, Color color, int gold, int premium = 0)
        {
            ColorBuyableItemView view = Prefab<ColorBuyableItemView>(id);
            Material paint = new Material(Shader.Find("Car"));
            paint.SetColor("_Color", color);
            // The returned item is the view's own instance, so AddItem on it and the catalogue
            // refer to one object.
            return view.item = new ColorBuyableItem { id = id, gold = gold, premiumGold = premium, material = paint };
        }

        /// <summary>
        /// Reaches private instance fields where the scene wiring has no public one.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static T Filled<T>() where T : Component
        {
            // Fill gives the view's object and widget fields new objects named after the field;
            // Panel relies on those names.
            return Fill(Add<T>());
        }

        /// <summary>The garage scene, started; downloaded are the ids in the downloaded list file.</summary>
        private void Garage(params string[] downloaded)
        {
            // The downloaded-id file is written first so it is in place when the scene starts;
            // Garage() with no ids writes an empty list.
            File.WriteAllLines(Prefs.ASSETS_FILE_PATH, downloaded);
            Add<MaterialManager>();
            manager = Add<GarageManager>();
            garage = Add<GarageCarController>();
            garage.carsRoot = new GameObject("cars").transform;
            list = Filled<ScrollViewLoader>();
            // The grid root carries UICenterOnChild, which Centred reads through
            // CenterScrollItemView.
            list.gridRoot = Add<UIGrid>().gameObject.AddComponent<UICenterOnChild>();
            list.garageCarController = garage;
            // scrollView is not public, so it is set by reflection.
            typeof(ScrollViewLoader).GetField("scrollView", Fields).SetValue(list, Add<UIScrollView>());
            // List rows are made from this prefab, with the texture and label a row shows.
            list.prefab = EngineHost.NewPrefab("row").AddComponent<ScrollItemView>();
            list.prefab.texture = list.prefab.gameObject.AddComponent<UITexture>();
            list.prefab.text = list.prefab.gameObject.AddComponent<UILabel>();
            header = Filled<GarageTopText>();
            // One colour per tier, in rank order.
            header.tierColors = new[] { White, Red, Blue };
            // No stat labels: stats are not checked here.
            Add<StatsManager>().labels = new UILabel[0];
            cost = Filled<BuyCostView>();
            buy = Filled<BuyButton>();
            buy.scrollView = list;
            buy.buyCostView = cost;
            buy.parameterLabels = new List<ItemPropertyView>();
            buy.root = Add<Showable>();
            // One frame is run so the added components start before the test acts on them.
            Frames(1);
        }

        /// <summary>Opens a type's list as its tab button does.</summary>
        private void Open(BuyableItemType type)
        {
            ScrollViewLoaderClick tab = Add<ScrollViewLoaderClick>();
            tab.scrollViewLoader = list;
            tab.itemType = type;
            tab.showBuyable = Add<TestShow>();
            // The tab is clicked by SendMessage, as a UI click would reach it.
            tab.gameObject.SendMessage("OnClick");
        }

        private string Centred { get { return list.CenterScrollItemView().item.Id; } }

        /// <summary>The one cost panel shown: lock, delivery, install or buy.</summary>
        private string Panel
        {
            get
            {
                // Single fails unless exactly one root is active; Fill named each root after its
                // field, so lockRoot gives lock.
                return new[] { cost.lockRoot, cost.deliveryRoot, cost.installRoot, cost.buyRoot }.Single(p => p.activeSelf).name.Replace("Root", "");
            }
        }

        [Fact]
        public void BrowsingCarsShowsEachCarWithItsHeaderAndCostsAndABoughtCarIsDriven()
        {
            // The start car is free and owned in a new inventory, so it is centred first with the
            // install panel saying installed.
            Car(Inventory.StartCarId, 0);
            Car("CarCamaro", 5000, 2);
            Paint("ColorRed", Red, 100);
            // Only the blue paint is owned; red is not.
            DataModel.Inventory.AddItem(Paint("ColorBlue", Blue, 300));
            Garage();

            Open(BuyableItemType.Car);
            Assert.Equal(Inventory.StartCarId, Centred);
            Assert.Equal("301", header.carParamsLabel.text);
            Assert.Equal("install", Panel);
            Assert.Equal("InstalledKey", cost.installButton.text);

            // Moving on previews the next car, Camaro at 5000 gold and rank 2: header CAMARO, T2
            // in Red, and the buy panel with gold only since it has no premium price.
            list.MoveNext(true);
            Assert.Equal("CarCamaro", Centred);
            Assert.Equal("CarCamaro", garage.currentCar.Id);
            Assert.Equal("CAMARO", ((UILabel)typeof(GarageTopText).GetField("carLabel", Fields).GetValue(header)).text);
            Assert.Equal("T2", header.tierLabel.text);
            Assert.Equal(Red, header.tierTexture.color);
            Assert.Equal("304", header.carParamsLabel.text);
            Assert.Equal("buy", Panel);
            Assert.Equal("5000", cost.goldLabel.text);
            Assert.False(cost.premiumGoldButton.activeSelf);

            Player.Gold = 6000;
            buy.BuyForGold();
            // 6000 minus the 5000 price leaves 1000, and the bought car becomes the current one.
            Assert.Equal(1000, Player.Gold);
            Assert.Equal("CarCamaro", MyCar.id);
            // The paint tab centres the paint installed on the player's own copy.
            Open(BuyableItemType.Color);
            list.MoveNext(true);
            buy.BuyForGold();
            Open(BuyableItemType.Color);
            Assert.Equal("ColorBlue", Centred);
        }

        [Fact]
        public void ItemsComeFromTheShippedAndDownloadedListsSortedByPriceFreeOnesOnlyWhenOwnedAndBrowsingWraps()
        {
            Car(Inventory.StartCarId, 0);
            Paint("ColorRed", Red, 300);
            Paint("ColorBlue", Blue, 100);
            Paint("ColorGreen", White, 0, 5);
            Paint("ColorFree", White, 0);
            DataModel.Inventory.AddItem(Paint("ColorOwned", White, 0));
            // The shipped list comes as the assetscontent text with CRLF lines and the downloaded
            // one from the file; together they name every paint here.
            EngineHost.RegisterResource("assetscontent", new TextAsset("ColorRed\r\nColorBlue\r\n"));
            Garage("ColorGreen", "ColorFree", "ColorOwned");

            Open(BuyableItemType.Color);
            var ids = new List<string>();
            // Four centrings with a move after each, so the fourth move wraps back to the first
            // item.
            for (int i = 0; i < 4; i++, list.MoveNext(true))
                ids.Add(Centred);

            // The owned free paint first, then gold prices 100 and 300, then the premium-only
            // paint; ColorFree costs nothing and is not owned, so it is left out.
            Assert.Equal(new[] { "ColorOwned", "ColorBlue", "ColorRed", "ColorGreen" }, ids);
            Assert.Equal("ColorOwned", Centred);
            // The stored list file must now hold at least ColorRed and ColorGreen.
            Assert.Subset(new HashSet<string>(File.ReadAllLines(Prefs.ASSETS_FILE_PATH)), new HashSet<string> { "ColorRed", "ColorGreen" });
            // Moving back from the first item wraps to the last, ColorGreen.
            list.MoveNext(false);
            Assert.Equal("ColorGreen", Centred);
        }

        [Theory]
        [InlineData("CarListed", "ColorBlue", "ColorBlue")]
        [InlineData("CarOther", "", "ColorRed")]
        [InlineData("CarCamaro", "", "ColorBlue ColorRed")]
        public void ACarTakesTheItemsOfItsListElseThoseWhoseCanBeUsedAllowsIt(string carId, string carList, string expected)
        {
            Car(Inventory.StartCarId, 0);
            Paint("ColorRed", Red, 300);
            Paint("ColorBlue", Blue, 100).carIds.Add("CarCamaro");
            Garage();
            // RemoveEmptyEntries turns an empty string into an empty list, so CarOther and
            // CarCamaro fall back to the paints' carIds.
            var car = new CarBuyableItem { id = carId, buyableItemIds = carList.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).ToList() };
            List<BuyableItemView> items = null;

            // The callback must run before GetItems returns, because items is read at once.
            manager.GetItems(car, BuyableItemType.Color, found => items = found);

            // CarListed takes exactly its list; ColorRed has no carIds and goes to any car, while
            // ColorBlue lists only CarCamaro, so CarOther gets red alone and CarCamaro both, blue
            // (100) before red (300).
            Assert.Equal(expected, string.Join(" ", items.Select(v => v.Id)));
        }

        [Fact]
        public void BuyingChargesOwnsInstallsAndSavesAndInstallingSwitchesToAnOwnedItem()
        {
            Car(Inventory.StartCarId, 0);
            Paint("ColorBlue", Blue, 100);
            ColorBuyableItem red = Paint("ColorRed", Red, 300);
            DataModel.Inventory.AddItem(red);
            Player.Gold = 1000;
            Garage();
            Open(BuyableItemType.Color);
            Assert.Equal("ColorBlue", Centred);

            buy.BuyForGold();

            // 1000 minus blue's 100 leaves 900, and the bought paint is installed at once.
            Assert.Equal(900, Player.Gold);
            Assert.Equal("ColorBlue", MyCar.GetIdInSlot(BuyableItemType.Color));
            Assert.Equal("InstalledKey", cost.installButton.text);
            list.MoveNext(true);
            // Moving to the owned but not installed red paint offers installing it.
            Assert.Equal("InstallKey", cost.installButton.text);

            InstallButton install = Add<InstallButton>();
            install.buyButton = buy;
            install.gameObject.SendMessage("OnClick");

            // Ten frames let the paint blend finish before the body colour is read.
            Frames(10);
            Assert.Equal("InstalledKey", cost.installButton.text);
            Assert.Equal(Red, garage.CarResources.bodyMaterial.GetColor("_Color"));
            // A new start reads what was saved.
            typeof(DataModel).GetField("inventory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Both the red install and the ownership must come back from the reload, not only from
            // memory.
            Assert.Equal("ColorRed", MyCar.GetIdInSlot(BuyableItemType.Color));
            Assert.True(DataModel.Inventory.IsInInventory(red));
        }

        [Fact]
        public void TheCurrentCarIsShownWithItsPaintVinylAndRimsAndAPaintBlendsInOverTime()
        {
            Car(Inventory.StartCarId, 0);
            var red = Paint("ColorRed", Red, 10);
            Paint("ColorBlue", Blue, 10);
            Paint("ColorShiny", Blue, 10).material.SetFloat("_SpecPower", 2);
            var texture = new Texture2D(4, 4);
            // Paint, vinyl and rims are applied to the current car before the garage starts, so
            // the start must show all three.
            MyCar.ApplyToSlot(red, true);
            VynilBuyableItemView vinyl = Prefab<VynilBuyableItemView>("VynilDefault");
            vinyl.item = new VynilBuyableItem { id = "VynilDefault", textureName = "Decal" };
            // The vinyl's texture is found by its textureName under Garage/Vynil.
            EngineHost.RegisterResource("Garage/Vynil/Decal", texture);
            DiskBuyableItemView rims = Prefab<DiskBuyableItemView>("DiskDefault");
            rims.item = new DiskBuyableItem { id = "DiskDefault" };
            // The rim is the view's own transform; after the start each wheel locator must hold
            // one child.
            rims.rim = rims.transform;
            MyCar.ApplyToSlot(vinyl.item, true);
            MyCar.ApplyToSlot(rims.item, true);

            Garage();

            CarResources car = garage.CarResources;
            Assert.Same(car, garage.currentCar.carResources);
            Assert.Equal(Red, car.bodyMaterial.GetColor("_Color"));
            Assert.Same(texture, car.bodyMaterial.GetTexture("_VinylTex"));
            Assert.All(new[] { car.carVisuals.MeshFL, car.carVisuals.MeshRR }, wheel => Assert.Equal(1, wheel.childCount));

            // Two frames in, the colour is neither red nor blue; ten frames later it is exactly
            // blue, so a preview blends over time.
            GarageManager.Instance.GetItem("ColorBlue", view => view.Preview(car, false));
            Frames(2);
            Color blending = car.bodyMaterial.GetColor("_Color");
            Frames(10);
            Assert.NotEqual(Blue, blending);
            Assert.NotEqual(Red, blending);
            Assert.Equal(Blue, car.bodyMaterial.GetColor("_Color"));

            // The spec power is cleared first, so the shiny paint's value of 2 must come from its
            // preview.
            car.bodyMaterial.SetFloat("_SpecPower", 0);
            GarageManager.Instance.GetItem("ColorShiny", view => view.Preview(car, false));
            Frames(10);
            Assert.Equal(2f, car.bodyMaterial.GetFloat("_SpecPower"));
            GarageManager.Instance.GetItem("ColorRed", view => view.Preview(car, false));
            Frames(2);
            // Blue is previewed while red is still blending in; the body must still end exactly
            // blue.
            GarageManager.Instance.GetItem("ColorBlue", view => view.Preview(car, true));
            Frames(10);
            Assert.Equal(Blue, car.bodyMaterial.GetColor("_Color"));
        }

        [Theory]
        [InlineData(50, 10, false, PurchaseResult.NotEnoughGold, 50, 10)]
        [InlineData(500, 2, true, PurchaseResult.NotEnoughPremium, 500, 2)]
        [InlineData(50, 2, false, PurchaseResult.NotEnoughCash, 50, 2)]
        [InlineData(500, 10, false, PurchaseResult.Success, 400, 10)]
        [InlineData(500, 10, true, PurchaseResult.Success, 500, 5)]
        public void APurchaseChargesTheChosenCurrencyOrSaysWhichMoneyIsShort(int gold, int premium, bool payPremium, PurchaseResult expected, int goldAfter, int premiumAfter)
        {
            Player.Gold = gold;
            Player.PremiumGold = premium;
            // Worked cases at 100 gold or 5 premium: 50 gold paying gold is NotEnoughGold; 2
            // premium paying premium is NotEnoughPremium; with both short (50 and 2) paying gold
            // gives NotEnoughCash; success takes 100 gold (500 to 400) or 5 premium (10 to 5).
            var item = new ColorBuyableItem { id = "ColorRed", gold = 100, premiumGold = 5 };

            Assert.Equal(expected, DataModel.Inventory.Purchase(item, payPremium));

            Assert.Equal(goldAfter, Player.Gold);
            Assert.Equal(premiumAfter, Player.PremiumGold);
            bool bought = expected == PurchaseResult.Success;
            Assert.Equal(bought, DataModel.Inventory.IsInInventory(item));
            // Each successful purchase records one BuyColor action; a refused one records none.
            Assert.Equal(bought ? 1 : 0, DataModel.ActionsManager.Count(UserActionCategory.BuyColor));
        }

        [Fact]
        public void ALowLevelAndAnOwnedItemAreRefusedWithoutCharging()
        {
            Player.Gold = 1000;
            var item = new UpsBuyableItem { id = "EngineStage2", itemType = BuyableItemType.Engine, gold = 100, minLevel = 2 };

            Assert.Equal(PurchaseResult.LowLevel, DataModel.Inventory.Purchase(item, false));
            // 100 experience lifts the player to level 2 or more, so the same purchase then
            // succeeds.
            Player.SetExpSilent(100);
            Assert.Equal(PurchaseResult.Success, DataModel.Inventory.Purchase(item, false));
            Assert.Equal(PurchaseResult.AlreadyInInventory, DataModel.Inventory.Purchase(item, false));
            // Charged once: the refused and the duplicate attempts took nothing, so 1000 minus 100
            // is 900.
            Assert.Equal(900, Player.Gold);
        }

        [Fact]
        public void DeliveryCountsDownInRealTimeThenWaitsForInstallAndPayingSkipsIt()
        {
            Car(Inventory.StartCarId, 0);
            ColorBuyableItem late = Paint("ColorBlue", Blue, 100);
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as 01:02:05; skipping it
            // costs 3 premium.
            late.deliverySeconds = 3725;
            late.deliveryPremium = 3;
            ColorBuyableItem soon = Paint("ColorRed", Red, 300);
            soon.deliverySeconds = 1;
            DataModel.Inventory.AddItem(late);
            DataModel.Inventory.AddItem(soon);
            Player.PremiumGold = 5;
            Garage();
            Open(BuyableItemType.Color);
            InstallButton install = Add<InstallButton>();
            install.buyButton = buy;
            ForceDeliveryButton skip = Add<ForceDeliveryButton>();
            skip.buyButton = buy;

            // Installing the centred blue paint starts its delivery instead: the delivery panel
            // shows and the slot stays empty.
            install.gameObject.SendMessage("OnClick");
            Assert.Equal("delivery", Panel);
            Assert.Equal("01:02:05", cost.deliveryTimeLabel.text);
            Assert.Null(MyCar.GetIdInSlot(BuyableItemType.Color));
            skip.gameObject.SendMessage("OnClick");
            // Paying 3 of the 5 premium skips the delivery and installs at once.
            Assert.Equal(2, Player.PremiumGold);
            Assert.Equal("ColorBlue", MyCar.GetIdInSlot(BuyableItemType.Color));
            Assert.Equal("InstalledKey", cost.installButton.text);

            list.MoveNext(true);
            install.gameObject.SendMessage("OnClick");
            Assert.Equal("00:00:01", cost.deliveryTimeLabel.text);
            // The countdown follows the real clock, not frame time, so the test sleeps past red's
            // 1 second before running frames.
            System.Threading.Thread.Sleep(1100);
            Frames(6);
            Assert.Equal(0, MyCar.GetBoughtItem("ColorRed").DelaySeconds);
            Assert.Equal("InstallKey", cost.installButton.text);
            // The end of delivery does not install: blue stays until install is clicked again.
            Assert.Equal("ColorBlue", MyCar.GetIdInSlot(BuyableItemType.Color));
            install.gameObject.SendMessage("OnClick");
            Assert.Equal("ColorRed", MyCar.GetIdInSlot(BuyableItemType.Color));
        }

        [Fact]
        public void TheCostPanelShowsLockUnlessOwnedAndBuyWithEachPrice()
        {
            Car(Inventory.StartCarId, 0);
            Garage();
            var locked = new ColorBuyableItem { id = "ColorLocked", gold = 100, minLevel = 5 };
            var both = new ColorBuyableItem { id = "ColorBoth", gold = 100, premiumGold = 5 };

            // minLevel 5 is above the player's level, so the lock panel shows with the level
            // needed.
            cost.Init(locked);
            Assert.Equal("lock", Panel);
            Assert.Equal("5", cost.lockLabel.text);
            DataModel.Inventory.AddItem(locked);
            // Once owned, the item shows install instead of lock, whatever its level.
            cost.Init(locked);
            Assert.Equal("install", Panel);
            Assert.Equal("InstallKey", cost.installButton.text);

            // An item with both prices shows both buy buttons.
            cost.Init(both);
            Assert.Equal("buy", Panel);
            Assert.True(cost.goldButton.activeSelf && cost.premiumGoldButton.activeSelf);
            Assert.Equal("100", cost.goldLabel.text);
            Assert.Equal("5", cost.premiumGoldLabel.text);
        }

        [Fact]
        public void AnItemDownloadedFromABundleJoinsTheListAndTheStoredListFile()
        {
            Car(Inventory.StartCarId, 0);
            Add<Loom>();
            Garage();
            // Served by the engine as a bundle, not in Resources.
            const string url = "http://cdn/bundle_ColorGold.unity3d";
            GameObject gold = EngineHost.NewPrefab("ColorGold");
            gold.AddComponent<ColorBuyableItemView>().item = new ColorBuyableItem { id = "ColorGold", gold = 100, material = new Material(Shader.Find("Car")) };
            var bundle = new AssetBundle();
            bundle.Add("ColorGold", gold);
            EngineHost.RegisterResource(url, bundle);
            bool done = false;

            manager.DownloadAndAddNewItem(url, () => done = true);
            // The download must add the id to the stored list file and the item to the paint tab.
            RunUntil(() => done);

            Assert.Contains("ColorGold", File.ReadAllLines(Prefs.ASSETS_FILE_PATH));
            Open(BuyableItemType.Color);
            Assert.Equal("ColorGold", Centred);
        }

        [Theory]
        [InlineData("CarCamaro", 5000, 1, "NotEnoughMoney:")]
        [InlineData("CarCamaro", 100, 5, "OkWindow:NoLevelKey")]
        [InlineData("CarDodge", 100, 1, "GetDodgeWindow:")]
        [InlineData("CarVaz", 100, 1, "VazHowtoGetWindow:")]
        [InlineData("CarBMWi8", 100, 1, "GetBMWi8Window:")]
        [InlineData("CarPolice", 100, 1, "RewardsCalendar:")]
        public void BuyingACarNotToBeHadYetOpensTheWindowSayingWhyAndChargesNothing(string id, int price, int minLevel, string window)
        {
            // Every window the refusals can open gets a prefab.
            WindowsScene(WindowType.NotEnoughMoney, WindowType.OkWindow, WindowType.GetDodgeWindow, WindowType.VazHowtoGetWindow, WindowType.GetBMWi8Window, WindowType.RewardsCalendar);
            Car(Inventory.StartCarId, 0);
            // The player has 1000 gold: CarCamaro at 5000 is too dear and at level 5 too high,
            // while the other named cars open their own window at a price he can pay.
            Car(id, price).minLevel = minLevel;
            Player.Gold = 1000;
            // The id goes in the downloaded list so the car follows the free start car in the
            // list.
            Garage(id);
            Open(BuyableItemType.Car);
            list.MoveNext(true);

            buy.BuyForGold();
            // One frame lets the window open.
            Frames(1);

            // The window and its title (the level error's text).
            Assert.Equal(window, Shown() + ":" + Windows.GetLastWindow().title);
            // No gold is taken and the car is not owned.
            Assert.Equal(1000, Player.Gold);
            Assert.False(DataModel.Inventory.IsCarInInventory(id));
        }

        [Fact]
        public void PinchingZoomsTheCameraInHidingTheGuiAndOutShowingWhatWasShown()
        {
            Camera cam = Add<Camera>();
            cameraOrbitGarage orbit = cam.gameObject.AddComponent<cameraOrbitGarage>();
            UIWidget widget = Add<UIWidget>();
            Showable shown = widget.gameObject.AddComponent<Showable>(), hidden = Add<Showable>(), shot = Add<Showable>();
            // hidden and the screenshot button start hidden; the switcher must restore only what
            // was shown before zooming in.
            hidden.showed = shot.showed = false;
            GUI_CameraStateSwitcher zoom = Add<GUI_CameraStateSwitcher>();
            zoom.GuiElements = new[] { shown, hidden };
            zoom.screenShotButton = shot;
            zoom.LogoTexture = Add<Showable>();
            Frames(1);
            // Each pinch starts with the fingers 10 apart and ends end apart: 30 spreads them, 5
            // closes them.
            System.Action<float> pinch = end =>
            {
                FingerGestures.RaisePinch(true, new Vector2(0, 0), new Vector2(10, 0));
                FingerGestures.RaisePinch(false, new Vector2(0, 0), new Vector2(end, 0));
            };

            pinch(30);
            pinch(30);
            Frames(5);
            // Five frames in, the view is still between the two states.
            Assert.InRange(cam.fieldOfView, 20f, 59f);
            Frames(10);
            // 16:9 narrows the zoomed-in view from 25 to 19.
            Assert.Equal(new[] { 19f, 15f, 1f, 0f }, new[] { cam.fieldOfView, orbit.distance, cam.nearClipPlane, widget.alpha });
            // Zoomed in, the GUI hides and the widget fades out while the screenshot button and
            // logo show.
            Assert.True(!shown.showed && !hidden.showed && shot.showed && zoom.LogoTexture.showed);

            pinch(5);
            Frames(15);
            // Zoomed out, the GUI shown before comes back, hidden stays hidden and the screenshot
            // button goes.
            Assert.Equal(new[] { 24f, 23f, 8f, 1f }, new[] { cam.fieldOfView, orbit.distance, cam.nearClipPlane, widget.alpha });
            Assert.True(shown.showed && !hidden.showed && !shot.showed);
        }
    }
}
