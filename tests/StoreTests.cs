/*
 * Opens the main store over a bottom banner and checks its item rows, prices, purchase and restore
 * requests, closing and the popup animations. Line builds the expected screen-dump fragment for
 * one item row. OpenStore fixes the setup order: start the game, show the banner, open the store,
 * wait half a second, then fetch the Store component. Purchase completions are fed in through
 * Services.Billing, separately from the taps that request them.
 */
using UnityEngine;
using Xunit;

namespace DrawIn.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Every one of these rows must show the purchased sprite once GetAll is bought.
        /// </summary>
        static readonly string[] Items = { "GetAll", "Pony", "Game", "Dress", "Item" };

        /// <summary>
        /// Builds an item node indented eight spaces with sprite store_ plus its lowercased name,
        /// followed by one child indented ten spaces. For example, Line("Pony", "Price
        /// text=\"$0.99\"") gives the Pony row with sprite=store_pony and its price child.
        /// </summary>
        static string Line(string item, string child)
        {
            return "        " + item + " sprite=store_" + item.ToLowerInvariant() + "\n          " + child + "\n";
        }

        /// <summary>
        /// The banner is shown first so the tests can check that the open store hides it and that
        /// closing brings it back.
        /// </summary>
        static Store OpenStore()
        {
            Game.Start();
            Common.ShowAds(Common.AdsPosition.Bottom);
            Store.ShowMainStore();
            Game.Run("wait 0.5");
            return Player.Find("UI Root/Screen_Center/Store").GetComponent<Store>();
        }

        [Fact]
        public void MainStoreShowsItemsBuysRestoresAndCloses()
        {
            Store store = OpenStore();
            string screen = Game.Show();
            Assert.Contains(Line("Pony", "Price text=\"$0.99\""), screen);
            Assert.Contains(Line("GetAll", "Price text=\"$4.99\""), screen);
            Assert.Equal(5, store.StoreItems.Count);
            // Scale and alpha must both be 1, to three decimals, once the half-second wait has let
            // the open animation finish.
            Assert.Equal(1f, store.transform.Find("content").localScale.x, 3);
            Assert.Equal(1f, store.transform.Find("content").GetComponent<UIWidget>().alpha, 3);
            Assert.DoesNotContain("purchased", screen);
            Assert.DoesNotContain("Restore", screen);
            Assert.False(Services.Ads.BannerVisible);
            Assert.Contains("[Sound] play Common:popup", Game.Log());

            // The tap only sends the purchase request, so the screen must stay exactly as it was
            // until billing completes.
            Game.Run("tap Store/content/Pony", "wait 0.1");
            Assert.Contains("[Billing] purchase com.drawin.pony", Game.Log());
            Assert.Equal(screen, Game.Show());

            // Restore is run by executing its onClick delegates directly rather than by a tap
            // command; with nothing bought, the log counts 0 owned.
            EventDelegate.Execute(WJUtils.FindGameObjectByName(store.gameObject, "Restore").GetComponent<UIButton>().onClick);
            Assert.Contains("[Billing] restore (0 owned)", Game.Log());

            Game.Run("tap Store/content/Close", "wait 0.5");
            Assert.DoesNotContain("Store", Game.Show());
            // Unity's overloaded == makes a destroyed component equal null, so this checks that
            // Close destroyed the store.
            Assert.True(store == null);
            Assert.True(Services.Ads.BannerVisible);
            // EndsWith fixes the order: the close sound comes first, then the banner returns at
            // Bottom, and nothing is logged after.
            Assert.EndsWith("[Sound] play Common:close\n[Ads] show banner Bottom", Game.Log());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void PurchaseRefreshesEveryItemAndBuyingAllClosesTheStore()
        {
            Store store = OpenStore();
            Game.Run("tap Store/content/Pony");
            Services.Billing.CompletePurchase("com.drawin.pony");
            Game.Run("wait 1.5");
            string screen = Game.Show();
            Assert.Contains(Line("Pony", "Purchased sprite=purchased"), screen);
            Assert.Contains(Line("Game", "Price text=\"$1.99\""), screen);
            Assert.Contains("[Sound] play Common:017", Game.Log());
            // A purchased row is expected to refuse taps, with Game.Run throwing
            // InvalidOperationException.
            Assert.Throws<System.InvalidOperationException>(() => Game.Run("tap Store/content/Pony"));
            Assert.True(store != null);

            Game.Run("tap Store/content/GetAll");
            Services.Billing.CompletePurchase("com.drawin.getall");
            // Every row already shows purchased at 0.1 seconds, while the store itself is gone
            // only after the further 1.5 seconds.
            Game.Run("wait 0.1");
            screen = Game.Show();
            foreach (string item in Items)
            {
                Assert.Contains(Line(item, "Purchased sprite=purchased"), screen);
            }
            Game.Run("wait 1.5");
            Assert.True(store == null);
            Assert.DoesNotContain("Store", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void RestoreRefreshesItemsOwnedElsewhere()
        {
            OpenStore();
            // A completion with no tap behind it leaves the Dress row priced; only the Restore
            // click refreshes it, and the log then counts 1 owned.
            Services.Billing.CompletePurchase("com.drawin.dress");
            Game.Run("wait 0.2");
            Assert.Contains(Line("Dress", "Price text=\"$0.99\""), Game.Show());

            Store store = Player.Find("Store").GetComponent<Store>();
            EventDelegate.Execute(WJUtils.FindGameObjectByName(store.gameObject, "Restore").GetComponent<UIButton>().onClick);
            Game.Run("wait 0.2");
            Assert.Contains("[Billing] restore (1 owned)", Game.Log());
            Assert.Contains(Line("Dress", "Purchased sprite=purchased"), Game.Show());
        }

        [Theory]
        [InlineData(PopupBoxBase.PopupMode.ScaleOutback)]
        [InlineData(PopupBoxBase.PopupMode.ScaleOutbackWithAlpha)]
        [InlineData(PopupBoxBase.PopupMode.RotateMoveWithAlpha)]
        public void EachPopupModeShowsAndHidesThenCallsBack(PopupBoxBase.PopupMode mode)
        {
            Store store = OpenStore();
            bool showed = false, hidden = false;
            // The store is hidden first so each mode's Show starts from a hidden store.
            store.Hide(() => hidden = true);
            Game.Run("wait 1");
            Assert.True(hidden);
            Assert.DoesNotContain("Store", Game.Show());

            hidden = false;
            store.Show(() => showed = true, mode);
            Game.Run("wait 0.1");
            // At 0.1 seconds the callback has not yet run and the event mask is on screen; after
            // another second the mask is gone.
            Assert.False(showed);
            Assert.Contains("PopupMenu Event Mask", Game.Show());
            Game.Run("wait 1");
            Assert.True(showed);
            Assert.Contains("Store\n", Game.Show());
            Assert.DoesNotContain("PopupMenu Event Mask", Game.Show());
            // The shown position is recorded so the next show, which has a null callback, can be
            // checked to land at the same place.
            Vector3 shown = store.transform.Find("content").localPosition;

            store.Hide(() => hidden = true);
            Game.Run("wait 1");
            Assert.True(hidden);
            // Unlike Close, Hide leaves the component alive.
            Assert.True(store != null);
            Assert.DoesNotContain("Store", Game.Show());
            store.Show(null, mode);
            Game.Run("wait 1");
            Assert.Equal(shown, store.transform.Find("content").localPosition);
            Assert.DoesNotContain("error:", Game.Log());
        }
    }
}
