/*
 * Shows a currency amount, price or store price in a UI Image and Text, and can grey them out and
 * restore them. The Draw overloads look up icons through the CurrencyManager singleton. Premium
 * amounts go into the localized "common/days_left" format. The tooltip key is "currency_hint_"
 * plus the type name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyDrawable : MonoBehaviour
{
	public Image icon;
	public Text value;

	private Color textColorDefault;
	private Color iconColorDefault;
	private bool faded;

	public TooltipStarter tooltipStarter;

	public virtual void Draw(CurrencyCost cost)
	{
		// A null cost hides the whole object instead of drawing nothing.
		if(cost == null)
		{
			gameObject.SwitchActive(false);
			return;
		}

		gameObject.SwitchActive(true);
		// A zero cost of the Default type counts as free: the icon is hidden and "OPEN" is shown.
		// Any other type, or any positive amount, is shown with its icon.
		if(cost.cost > 0 || cost.type != CurrencyType.Default)
		{
			if(icon != null)
			{
				icon.gameObject.SwitchActive(true);

				icon.UpdateSprite(SingletonObject<CurrencyManager>.Instance.GetCurrency(cost.type).icon);
			}
			if(cost.type == CurrencyType.Premium)
			{
				this.value.UpdateText(string.Format(I2.Loc.ScriptLocalization.Get("common/days_left"), cost.cost));
			}
			else
			{
				this.value.UpdateText(cost.cost.ToString());
			}
		}
		else
		{
			if(icon != null)
			{
				icon.gameObject.SwitchActive(false);
			}
			this.value.UpdateText("OPEN");
		}

		if(tooltipStarter != null)
		{
			tooltipStarter.text = "currency_hint_" + cost.type.ToString();
		}
	}

	public virtual void Draw(Sprite icon, int value)
	{
		// Unlike the other overloads, this one does not activate the object and does not
		// null-check the icon.
		this.icon.UpdateSprite(icon);
		this.value.UpdateText(value.ToString());
	}

	public virtual void Draw(CurrencyType type, int value)
	{
		gameObject.SwitchActive(true);

		icon.UpdateSprite(SingletonObject<CurrencyManager>.Instance.GetCurrency(type).icon);
		if(type == CurrencyType.Premium)
		{
			this.value.UpdateText(string.Format(I2.Loc.ScriptLocalization.Get("common/days_left"), value));
		}
		else
		{
			this.value.UpdateText(value.ToString());
		}
		if(tooltipStarter != null)
		{
			tooltipStarter.text = "currency_hint_" + type.ToString();
		}
	}

	public virtual void Draw(Currency currency)
	{
		Draw(currency.type, currency.Value);
	}

	public virtual void DrawIAP(IAPItem item)
	{
		icon.gameObject.SwitchActive(false);
		value.UpdateText(item.ProductPrice);
		// The button can be pressed only when the store price differs from IAPManager's
		// defaultPrice.
		GetComponent<Button>().interactable = item.ProductPrice != SingletonObject<IAPManager>.Instance.defaultPrice;
	}

	public virtual void DrawIAP(string ProductPrice)
	{
		icon.gameObject.SwitchActive(false);
		value.UpdateText(ProductPrice);
		GetComponent<Button>().interactable = ProductPrice != SingletonObject<IAPManager>.Instance.defaultPrice;
	}


	public virtual void Fade()
	{
		// Remembers the colors shown before the first Fade so FadeOut can restore them.
		if (!faded) iconColorDefault = icon.color;
		icon.color = new Color32(200, 200, 200, 128);
		if (!faded) textColorDefault = value.color;
		value.color = new Color32(200, 200, 200, 128);
		faded = true;
	}
	public virtual void FadeOut()
	{
		// Does nothing if Fade was never called, since the saved default colors would still be
		// unset.
		if (faded)
		{
			icon.color = iconColorDefault;
			value.color = textColorDefault;
		}
	}
	public void FadeSwitch(bool dark)
	{
		if (dark)
		{
			Fade();
		}
		else
		{
			FadeOut();
		}
	}
}
