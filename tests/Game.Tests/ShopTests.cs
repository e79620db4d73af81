using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using OnePF;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	// The shop through the host's menu: billing and server answer unpaid; only what a test pays is credited.
	public class ShopTests : ServedGame {
		public ShopTests() { ToShop(); }

		// Intro, then the tutorial choice (first start), Home, the shop icon: the carousel on product 0.
		void ToShop() {
			game.Start();
			Screen("run 26", "button Home", "run 1", "button iconWagen", "run 1");
		}

		string Screen(params string[] commands) {
			StringWriter w = new StringWriter();
			foreach (string c in commands) game.Command(c, w);
			game.Command("screen", w);
			return w.ToString();
		}

		// WWW answers in real time while frames run on: runs frames until the text is drawn (at most 10 s).
		string Until(string text, params string[] commands) {
			string screen = Screen(commands);
			for (int i = 0; i < 100 && !screen.Contains(text); i++) { System.Threading.Thread.Sleep(100); screen = Screen("run 0.1"); }
			return screen;
		}

		// The carousel's last product, then its order-id button, an id typed into both fields.
		string OrderIdScreen(string id) {
			for (int i = 0; i < 5; i++) Screen("click 1200 300", "run 0.5");
			return Screen("button iconId", "run 0.5", "click 370 444", "type " + id.Substring(0, 4), "click 445 444", "type " + id.Substring(4));
		}

		string NewOrder(int product) {
			using HttpClient http = new HttpClient();
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["PlayerId"] = "1", ["Product"] = product.ToString(), ["Price"] = "1", ["Title"] = "t" });
			string xml = http.PostAsync(server.Url + "onlineshopid", form).Result.Content.ReadAsStringAsync().Result;
			return Regex.Match(xml, "<orderId>(\\d{8})</orderId>").Groups[1].Value;
		}

		static void Credited(int money, int freebies, int license) {
			UserProfile up = new UserProfile(0);
			Assert.Equal(money, up.money);
			Assert.Equal(freebies, up.werkstattFreebies);
			Assert.Equal(license, PlayerPrefs.GetInt("LeagueLicense", 0));
		}

		[Fact]
		public void UnpaidPurchasesAndOrdersCreditNothing() {
			for (int product = 0; product < 6; product++) {
				Assert.Contains("Button [213,560,186,46] Buy", Screen("button Buy", "run 0.5"));
				if (product < 5) Screen("click 1200 300", "run 0.5");
			}
			Credited(0, 0, 0);

			string order = NewOrder(0);
			string idScreen = OrderIdScreen(order.Substring(0, 7));
			Assert.DoesNotContain("Button [882,560,186,46] Confirm", idScreen);	// a short id is refused
			idScreen = Until("There is no processed payment", "type " + order.Substring(7), "button Confirm", "run 0.1");
			Assert.Contains("There is no processed payment available for this order ID!", idScreen);
			Credited(0, 0, 0);
		}

		[Fact]
		public void OrderFormBuildsPurchaseGetsAnOrderIdAndStaysUnpaid() {
			game = new Host.Game(Fresh.Engine(), server.Url, "paypal");
			ToShop();
			Assert.Contains("1000 0001", Until("1000 0001", "button Buy", "run 0.1"));
			Screen("button Pay", "run 0.5");
			Assert.Contains("has not been finished", Until("has not been finished", "button Confirm", "run 0.1"));
			Credited(0, 0, 0);
		}

		[Fact]
		public void TestPaidProductsCreditExactlyTheirProduct() {
			OpenIAB.AddPurchase("coins_5000");
			Assert.Contains("Thank you for purchasing.", Screen("run 0.5"));
			Credited(5000, 0, 0);

			Screen("button Back", "run 0.5");
			OpenIAB.AddPurchase("driving_license");
			Screen("run 0.5", "button Back", "run 0.5");
			Credited(5000, 0, 1);

			string order = NewOrder(2);
			server.MarkOrderPaid(order);
			OrderIdScreen(order);
			Assert.Contains("Your purchase has completed successfully.", Until("completed successfully", "button Confirm", "run 0.1"));
			Credited(5000, 3, 1);
			// The paid order is redeemed once.
			Screen("button Back", "run 0.5");
			OrderIdScreen(order);
			Assert.Contains("There is no processed payment", Until("There is no processed payment", "button Confirm", "run 0.1"));
			Credited(5000, 3, 1);
		}
	}
}
