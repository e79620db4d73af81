/*
 * Draws the main menu's handling, controller and shop panels with Unity's immediate-mode GUI, so
 * each method runs once per GUI pass and draws everything again each time. Handling settings are
 * read from PlayerPrefs and written back only when a control returns a changed value. The shop and
 * controller methods report a press as a small integer or bool and leave the action to the caller.
 * Text alignment on the shared GUIStyle fields and GUI.color are changed only around single labels
 * and restored afterwards, because later drawing in the same pass reads those same objects.
 */
using UnityEngine;
public partial class MainMenu : MonoBehaviour {

	private int GrafikSettingsSteuerung(Rect frame)
	{
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);

		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Handling", textArialBold30);

		string handling;
		string motor;
		float value;

		// Sensitivities are stored as factors with a default of 1 and shown as percent. A stored
		// 1.2 becomes 120, goes to the slider as 70 and comes back as 70 + 50 = 120, so nothing is
		// written unless the user moved it.
		float touchSensitivity = (PlayerPrefs.GetFloat("TouchSensitivity", 1)*100);
		// The 50 taken off before the call is added back after it, so the control works in a space
		// shifted down by 50. Mathf.Round keeps the percent whole before it is divided back into a
		// factor.
		value = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+72*zoom, 480*zoom, z64), 100, touchSensitivity-50, "Touch Sensitivity", touchSensitivity.ToString()+"%", true)+50);
		// Writes only on a change, so a pass with no input leaves PlayerPrefs alone.
		if(value != touchSensitivity)
		{
			PlayerPrefs.SetFloat("TouchSensitivity", value / 100);
		}
		float gyroSensitivity = (PlayerPrefs.GetFloat("GyroSensitivity", 1)*100);
		value = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+140*zoom, 480*zoom, z64), 100, gyroSensitivity-50, "Turn Sensitivity", gyroSensitivity.ToString()+"%", true) +50);
		if (value != gyroSensitivity)
		{
			PlayerPrefs.SetFloat("GyroSensitivity", value /100);
		}

		// Any value above 0, including the default 1, counts as turn (gyro) steering; 0 or less
		// counts as touch steering. The picture and the label follow that value.
		int gyroTouchMode = PlayerPrefs.GetInt("GyroTouchMode", 1);
		if (gyroTouchMode > 0)
		{
			handling = "turn";
			GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64-z8,z256, z128), mobileTurn);
		}
		else
		{
			handling = "touch";
			GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64-z8,z256, z128), mobileTouch);
		}
		// The two-state controls pass 1 and the current mode, and the rounded result is saved as
		// an int. This gives only 0 or 1 as long as the control returns values between 0 and 1.
		value = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+208*zoom, 224*zoom, z64), 1, gyroTouchMode, "Steer Handling", handling, true));
		if (value != gyroTouchMode)
		{
			PlayerPrefs.SetInt("GyroTouchMode", (int)value);
		}
		
		// Above 0, including the default 1, puts the motor control on the right; 0 or less puts it
		// on the left.
		int touchSide = PlayerPrefs.GetInt("TouchSide", 1);
		if (touchSide > 0)
		{
			motor = "right";
			GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z128+z64+z8,z256, z128), mobileMotorRight);
		}
		else
		{
			motor = "left";
			GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z128+z64+z8,z256, z128), mobileMotorLeft);
		}
		value = Mathf.Round(GrafikLichtregler(new Rect(frame.x+z16+z8, frame.y+276*zoom, 224*zoom, z64), 1, touchSide, "Motor Handling", motor, true));
		if (value != touchSide)
		{
			PlayerPrefs.SetInt("TouchSide", (int)value);
		}
		// The button codes are 1 for Default, 2 for Touch, 3 for Turn and 0 for none. Because each
		// press returns at once, any button after the pressed one is not drawn in that pass.
		if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Default"))
		{
			return 1;
		}
		if(GuiPushButton(new Rect(frame.x+frame.width-z32-z256-z64, frame.y+396*zoom, z128+z32, z32+z8), "Touch"))
		{
			return 2;
		}
		if(GuiPushButton(new Rect(frame.x+frame.width-z16-z128-z32, frame.y+396*zoom, z128+z32, z32+z8), "Turn"))
		{
			return 3;
		}
		return 0;
	}
	private void GrafikSettingsController(Rect frame)
	{
		Rect framePos = new Rect(frame.x+198*zoom, frame.y+z64+z16, z512, z256);

		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);
		// Stays empty when no controller is available or when controllerStatus is not 0, 1 or 2,
		// so the status line then shows nothing.
		string text ="";
		if(inputController.controllerAvailable)
		{
			switch(inputController.controllerStatus)
			{
			case 0:
				text = "not configured";
				break;
			case 1:
				text = "automatically configured";
				break;
			case 2:
				text = "manually configured";
				break;
			}
		}
		// Right alignment is set on the shared styles for the two header lines and set back to
		// UpperLeft below. Without that reset, every later label that uses these styles would be
		// drawn right-aligned.
		textArial16.alignment = TextAnchor.UpperRight;
		textArialBold14.alignment = TextAnchor.UpperRight;

		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Controller", textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), inputController.controller, textArial16);
		GUI.Label(new Rect(frame.x+z16, frame.y+z32+z8, frame.width-z32, z64), text, textArialBold14);

		textArialBold14.alignment = TextAnchor.UpperLeft;
		textArial16.alignment = TextAnchor.UpperLeft;
		GUI.DrawTexture(framePos, gamepad);
	}
	
	/// <summary>
	/// With auswahl true it offers Display (1), Configure (2) and Reset (3). Otherwise it offers
	/// only Cancel, which also returns 1, so the caller must know which state it asked for to read
	/// a 1.
	/// </summary>
	private int GrafikSettingsControllerButtons(Rect frame, bool auswahl)
	{
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);
		if(auswahl)
		{
			if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Display"))
			{
				return 1;
			}
			if(GuiPushButton(new Rect(frame.x+frame.width-z32-z256-z64, frame.y+396*zoom, z128+z32, z32+z8), "Configure"))
			{
				return 2;
			}
			if(GuiPushButton(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Reset"))
			{
				return 3;
			}
		}
		else if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Cancel"))
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Marks one gamepad input on the controller picture and returns its description. It also
	/// leaves a short action label in the shared editText field.
	/// </summary>
	private string GrafikSettingsControllerActivity(Rect frame, int key, int direction, Color color)
	{
		string text = string.Empty;
		// All marker positions are in units of a 256-high picture and scaled by the frame height.
		// With a height of 128, ratio is 0.5, the arrows are 16 wide, and the left-stick LEFT
		// arrow sits 15.5 right of the frame's left edge.
		float ratio = frame.height/256f;
		float pfeil = 32*ratio;
		float dot = 24*ratio;
		// editText is cleared on every call, so after a key with no action label, or after a
		// negative key, it is empty and not left over from an earlier key.
		editText = string.Empty;
		
		// A negative key draws nothing and returns the empty string. Keys 7 to 10 and any key
		// above 16 set the tint but fall through the switch, so they also return empty.
		if(key >= 0)
		{
			GUI.color = color;

			switch (key)
			{
			case 0:
				if(direction < 0)
				{
					text="left stick: LEFT";
					editText = "steer left";
					GUI.DrawTexture(new Rect(frame.x+31*ratio, frame.y+53*ratio, pfeil, pfeil),pfeilLinks);
				}
				else
				{
					text="left stick: RIGHT";
					editText = "steer right";
					GUI.DrawTexture(new Rect(frame.x+85*ratio, frame.y+53*ratio, pfeil, pfeil),pfeilRechts);
				}
				break;
			case 1:
				if(direction < 0)
				{
					text="left stick: UP";
					editText = "power forward";
					GUI.DrawTexture(new Rect(frame.x+58*ratio, frame.y+26*ratio, pfeil, pfeil),pfeilOben);
				}
				else
				{
					text="left stick: DOWN";
					editText = "power backward";
					GUI.DrawTexture(new Rect(frame.x+58*ratio, frame.y+80*ratio, pfeil, pfeil),pfeilUnten);
				}
				break;
			case 2:
				if(direction < 0)
				{
					text="right stick: LEFT";
					editText = "steer left";
					GUI.DrawTexture(new Rect(frame.x+196*ratio, frame.y+126*ratio, pfeil, pfeil),pfeilLinks);
				}
				else
				{
					text="right stick: RIGHT";
					editText = "steer right";
					GUI.DrawTexture(new Rect(frame.x+250*ratio, frame.y+126*ratio, pfeil, pfeil),pfeilRechts);
				}
				break;
			case 3:
				if(direction < 0)
				{
					text="right stick: UP";
					editText = "power forward";
					GUI.DrawTexture(new Rect(frame.x+223*ratio, frame.y+99*ratio, pfeil, pfeil),pfeilOben);
				}
				else
				{
					text="right stick: DOWN";
					editText = "power backward";
					GUI.DrawTexture(new Rect(frame.x+223*ratio, frame.y+153*ratio, pfeil, pfeil),pfeilUnten);
				}
				break;
			case 4:
				if(direction < 0)
				{
					text="cross pad: LEFT";
					editText = "look left side";
					GUI.DrawTexture(new Rect(frame.x+94*ratio, frame.y+130*ratio, dot, dot),pfeilDot);
				}
				else
				{
					text="cross pad: RIGHT";
					editText = "look right side";
					GUI.DrawTexture(new Rect(frame.x+138*ratio, frame.y+130*ratio, dot, dot),pfeilDot);
				}
				break;
			// In case 5 a negative direction means DOWN, while in case 6 it means UP. Cross pad UP
			// gets no action label in either case.
			case 5:
				if(direction < 0)
				{
					text="cross pad: DOWN";
					editText = "look back side";
					GUI.DrawTexture(new Rect(frame.x+116*ratio, frame.y+152*ratio, dot, dot),pfeilDot);
				}
				else
				{
					text="cross pad: UP";
					GUI.DrawTexture(new Rect(frame.x+116*ratio, frame.y+107*ratio, dot, dot),pfeilDot);
				}
				break;
			case 6:
				if(direction < 0)
				{
					text="cross pad: UP";
					GUI.DrawTexture(new Rect(frame.x+116*ratio, frame.y+107*ratio, dot, dot),pfeilDot);
				}
				else
				{
					text="cross pad: DOWN";
					editText = "look back side";
					GUI.DrawTexture(new Rect(frame.x+116*ratio, frame.y+152*ratio, dot, dot),pfeilDot);
				}
				break;
			case 11:
				text = "left fire button";
				editText = "power forward";
				// The fire-button arrows are drawn one arrow height above the frame, so they sit
				// outside the given rect.
				GUI.DrawTexture(new Rect(frame.x+76*ratio, frame.y-pfeil, pfeil, pfeil),pfeilUnten);
				break;
			case 12:
				text = "right fire button";
				editText = "power backward";
				GUI.DrawTexture(new Rect(frame.x+264*ratio, frame.y-pfeil, pfeil, pfeil),pfeilUnten);
				break;
			case 13:
				text = "select button";
				editText = "select menu";
				GUI.DrawTexture(new Rect(frame.x+285*ratio, frame.y+88*ratio, dot, dot),pfeilDot);
				break;
			case 14:
				text = "cancel button";
				editText = "cancel menu";
				GUI.DrawTexture(new Rect(frame.x+314*ratio, frame.y+58*ratio, dot, dot),pfeilDot);
				break;
			case 15:
				text = "button X";
				GUI.DrawTexture(new Rect(frame.x+255*ratio, frame.y+58*ratio, dot, dot),pfeilDot);
				break;
			case 16:
				text = "button Y";
				GUI.DrawTexture(new Rect(frame.x+285*ratio, frame.y+28*ratio, dot, dot),pfeilDot);
				break;
			}
			// The tint is reset here so that it colours only this marker and no later GUI drawing.
			GUI.color = Color.white;
		}
		return text;
	}
	
	/// <summary>
	/// product indexes the parallel arrays shopTitel, shopBeschreibung, shopText, shopImage,
	/// shopBag and shopCost, so it must be valid in each of them. The method returns true only in
	/// the pass in which the active Buy button is pressed.
	/// </summary>
	private bool GrafikShopAuswahl(Rect frame, int product, bool center, bool available)
	{
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);


		textArial16.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), shopTitel[product], textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), shopBeschreibung[product], textArial16);
		textArial16.alignment = TextAnchor.UpperLeft;

		GUI.Label(new Rect(frame.x+z16+z8, frame.y+z256+z16, z512, z128), shopText[product].text, textArial16);
		GUI.DrawTexture(new Rect(frame.x+z128+z16, frame.y+z64+z32, z256, z128), shopImage[product]);
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64+z8, z256, z256), shopBag[product]);
		// The PayPal logo appears only when gameOpenIAB is off.
		if(!variables.gameOpenIAB)
		{
			GUI.DrawTexture(new Rect(frame.x+frame.width-z128-z64, frame.y+z256+z128,z64, z64), paypallogo);
		}
		textArialBold22.alignment = TextAnchor.UpperRight;
		// With the discount on, a discount label is drawn and the price is tinted red. The white
		// reset after the price label keeps the tint from reaching the buttons.
		if(variables.shopDiscount)
		{
			GUI.Label(new Rect(frame.x+z256, frame.y+z256+z128+z16+3*zoom, z256, z32), "50% discount", textArialBold22);
			GUI.color = new Color(1,0.25f,0.25f);
		}
		GUI.Label(new Rect(frame.x+frame.width-20*zoom-z128, frame.y+z256+z128+z16+3*zoom, z128, z32), shopCost[product]+" €", textArialBold22);
		GUI.color = Color.white;
		textArialBold22.alignment = TextAnchor.UpperLeft;

		// Products 0 and 5 show as owned when gameLicense is above 0: a tick in an empty box
		// replaces Buy, whatever the value of available is.
		if((product == 0 || product == 5)&&variables.gameLicense > 0)
		{

			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "");
			GUI.DrawTexture(new Rect(frame.x+z64+z16, frame.y+402*zoom, 28*zoom, 28*zoom), tick);
			if(center)
			{
				GuiScrollButton(frame);
			}
		}
		else if(center && available)
		{
			if(GuiScrollPushButton(frame, new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Buy"))
			{
				return true;
			}
		}
		else
		{
			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Buy");
			if(center)
			{
				GuiScrollButton(frame);
			}
		}
		return false;
	}
	
	/// <summary>
	/// status chooses both the message and the buttons. The return is 1 for Pay, only in status 6;
	/// 2 for Confirm, only in statuses 9, 4 and 3; 3 for Start, only in status 2 when startbutton
	/// is set; and 0 otherwise.
	/// </summary>
	private int GrafikShopOrder(Rect frame, int product, int status, string orderId, bool startbutton)
	{
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);
		textArial16.alignment = TextAnchor.UpperRight;
		
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), shopTitel[product], textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), shopBeschreibung[product], textArial16);
		textArial16.alignment = TextAnchor.UpperLeft;

		GUI.DrawTexture(new Rect(frame.x+z128+z16, frame.y+z64+z32, z256, z128), shopImage[product]);
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64+z8, z256, z256), shopBag[product]);
		
		// 7 and 8 show a network error and 2 shows thanks. Every other status except 5 shows the
		// order ID, the price and the PayPal logo.
		if(status == 7 || status == 8)
		{
			GUI.Label(new Rect(frame.x+z32, frame.y+z256+z32, z512, z32), "Network Error, please check your network connection.", textArial18);
		}
		else if(status == 2)
		{
			GUI.Label(new Rect(frame.x+z32, frame.y+z256+z32, z512, z32), "Thank you for purchasing.", textArialBold18);
		}
		else if(status != 5)
		{
			GUI.Label(new Rect(frame.x+z32, frame.y+z256+z32, z256, z32), "order ID", textArial18);
			// orderId must be at least 8 characters here, or Substring throws. For example,
			// "ABCD1234" is shown as "ABCD 1234".
			GUI.Label(new Rect(frame.x+z128, frame.y+z256+z32, z256, z32), orderId.Substring(0,4)+" "+orderId.Substring(4,4), textArialBold18);
			if(variables.shopDiscount)
			{
				GUI.color = new Color(1,0.25f,0.25f);
			}

			GUI.Label(new Rect(frame.x+z256+z64, frame.y+z256+29*zoom, z128, z32), shopCost[product]+" €", textArialBold22);

			GUI.color = Color.white;
			GUI.DrawTexture(new Rect(frame.x+z256+z128+z32, frame.y+z256+z8,z64, z64), paypallogo);
		}
		if(status == 6)
		{
			if(GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Pay"))
			{
				return 1;
			}
		}
		else if(status > 4)
		{
			GUI.Box(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Pay");
		}

		// Only 9, 4 and 3 get an active Confirm, each with its own hint. Status 2 gets a ticked
		// box, and every other status gets an inert Confirm.
		if(status == 9 || status == 4 || status == 3)
		{
			textArial16.alignment = TextAnchor.UpperRight;
			if(status == 4)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "The payment process for this order ID has not been finished!", textArial16);
			}
			else if(status == 9)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "After your payment press confirm:", textArial16);
			}
			else if(status == 3)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "Your payment could not be checked. Please try again:", textArial16);
			}
			textArial16.alignment = TextAnchor.UpperLeft;
			if(GuiPushButton(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Confirm"))
			{
				return 2;
			}
		}
		else if(status == 2)
		{
			textArial16.alignment = TextAnchor.UpperRight;
			GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "Your purchase has completed successfully.", textArial16);
			textArial16.alignment = TextAnchor.UpperLeft;
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "");
			GUI.DrawTexture(new Rect(frame.x+frame.width-z64-z32-z8, frame.y+402*zoom, 28*zoom, 28*zoom), tick);
			if(startbutton && GuiPushButton(new Rect(frame.x+z16, frame.y+396*zoom, z128+z32, z32+z8), "Start"))
			{
				return 3;
			}
		}
		else
		{
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Confirm");
		}
		return 0;
	}
	
	/// <summary>
	/// Lets the user type an existing order ID as two 4-character halves. It always shows product
	/// 5's pictures, and it returns 2 when Confirm is pressed and 0 otherwise.
	/// </summary>
	private int GrafikShopOrderId(Rect frame, int status)
	{
		GuiBoxBlur(new Rect(frame.x, frame.y, frame.width, z256+z64+z32), 0);
		GuiBoxBlur(new Rect(frame.x, frame.y+z256+z128, frame.width, z64), 1);

		textArial16.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(frame.x+z16, frame.y+z8, frame.width-z32, z64), "Order ID", textArialBold30);
		GUI.Label(new Rect(frame.x+z16, frame.y+12*zoom, frame.width-z32, z64), "already given order ID to confirm", textArial16);
		textArial16.alignment = TextAnchor.UpperLeft;

		GUI.DrawTexture(new Rect(frame.x+z128+z16, frame.y+z64+z32, z256, z128), shopImage[5]);
		GUI.DrawTexture(new Rect(frame.x+frame.width-z256-z16, frame.y+z64+z8, z256, z256), shopBag[5]);

		textArial18.alignment = TextAnchor.MiddleLeft;
		textArialBold18.alignment = TextAnchor.MiddleLeft;
		GUI.Label(new Rect(frame.x+z32, frame.y+z256+z32-7*zoom, z256, z32), "order ID", textArialBold18);
		// editText is the same field that GrafikSettingsControllerActivity clears and overwrites,
		// so these two screens share this input buffer.
		editText = GuiTextField(new Rect(frame.x+z128, frame.y+z256+z32-7*zoom, z32+z16, z32), editText, 4, false, false);
		editText2 = GuiTextField(new Rect(frame.x+z128+z64, frame.y+z256+z32-7*zoom, z32+z16, z32), editText2, 4, false, false);
		textArialBold18.alignment = TextAnchor.UpperLeft;
		textArial18.alignment = TextAnchor.UpperLeft;
		// downloadOrderId is rebuilt from both halves on every pass, so it always matches what is
		// currently typed, even when it is incomplete.
		downloadOrderId = editText + editText2;

		if(status == 9 || status == 4 || status == 3)
		{
			textArial16.alignment = TextAnchor.UpperRight;
			if(status == 4)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "There is no processed payment available for this order ID!", textArial16);
			}
			else if(status == 9)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "Enter your order ID and press confirm:", textArial16);
			}
			else if(status == 3)
			{
				GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "Your order ID could not be checked. Please try again:", textArial16);
			}
			textArial16.alignment = TextAnchor.UpperLeft;
			// Confirm becomes active only when both halves hold exactly 4 characters, which is the
			// 8-character form that GrafikShopOrder splits for display.
			if(editText.Length== 4 && editText2.Length == 4)
			{
				if(GuiPushButton(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Confirm"))
				{
					return 2;
				}
			}
			else
			{
				GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Confirm");
			}
		}
		else if(status == 2)
		{
			textArial16.alignment = TextAnchor.UpperRight;
			GUI.Label(new Rect(frame.x+z32+z16, frame.y+408*zoom, z512, z32), "Your purchase has completed successfully.", textArial16);
			textArial16.alignment = TextAnchor.UpperLeft;
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "");
			GUI.DrawTexture(new Rect(frame.x+frame.width-z64-z32-z8, frame.y+402*zoom, 28*zoom, 28*zoom), tick);
		}
		else
		{
			GUI.Box(new Rect(frame.x+frame.width-z128-z32-z16, frame.y+396*zoom, z128+z32, z32+z8), "Confirm");
		}
		return 0;
	}
}
