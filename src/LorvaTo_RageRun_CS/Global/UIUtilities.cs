/*
 * Shared UI helpers for sizing NGUI widgets, building reward display text and loading icon
 * sprites. The sizing methods first reset the widget to its native size with a free aspect ratio,
 * then set a side with the aspect ratio locked to that side. FormatItems turns a reward entry into
 * icon, amount and name strings. LoadIcon maps an icon id to a padded "UIIcon_" sprite name, and
 * the medal and VIP loaders reuse it.
 */
using LorvaTo.Client;
using LorvaTo.Server.Configs;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public static class UIUtilities
    {
        /// <summary>
        /// True for screens narrower than 3:2, such as 1024x768 (1.33); 1920x1080 (1.78) gives
        /// false.
        /// </summary>
        public static bool IsSpecialScreen
        {
            get
            {
                return (Screen.width * 1.0f) / (Screen.height * 1.0f) < 1.5f;
            }
        }

		/// <summary>
		/// Only shrinks: a side over its limit is set with the ratio locked to it. Native 200x100
		/// with limits of 100x100 becomes 100 wide and 50 high.
		/// </summary>
		public static void EnlargeSprite(UIWidget sprite, int maxWidth, int maxHeight)
		{
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			sprite.MakePixelPerfect();

			if( sprite.width > maxWidth )
			{
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				sprite.width = maxWidth;
			}
			if( sprite.height > maxHeight )
			{
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				sprite.height = maxHeight;
			}
		}

        public static void EnlargeUIWidgetByHeight(UIWidget widget, int clamp)
        {
            EnlargeUIWidgetByHeight(widget, clamp, false);
        }

        /// <summary>
        /// Unless _noMakeIfSmall is set and the native height is below clamp, the height becomes
        /// clamp, so a small widget is scaled up too: 20 high with clamp 40 becomes 40.
        /// </summary>
        public static void EnlargeUIWidgetByHeight(UIWidget widget, int clamp, bool _noMakeIfSmall)
        {
            widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            widget.MakePixelPerfect();

            if (_noMakeIfSmall && widget.height < clamp)
            {
                return;
            }

            widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            widget.height = clamp;
        }

        public static void EnlargeUIWidgetByWidth(UIWidget widget, int clamp)
        {
            EnlargeUIWidgetByWidth(widget, clamp, false);
        }

        public static void EnlargeUIWidgetByWidth(UIWidget widget, int clamp, bool _noMakeIfSmall)
        {
            widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            widget.MakePixelPerfect();

            // Same rule as the height version, applied to width.
            if (_noMakeIfSmall && widget.width < clamp)
            {
                return;
            }

            widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            widget.width = clamp;
        }

        public static void EnlargeUIWidgetIn(UIWidget widget, int clamp)
        {
            EnlargeUIWidgetIn(widget, clamp, false);
        }

        /// <summary>
        /// Fits the longer side to clamp, and a square counts as tall. Native 64x32 with clamp 100
        /// becomes 100x50. With _noMakeIfSmall, a widget already within clamp on both sides keeps
        /// its native size.
        /// </summary>
        public static void EnlargeUIWidgetIn(UIWidget widget, int clamp, bool _noMakeIfSmall)
        {
            widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            widget.MakePixelPerfect();

            if (_noMakeIfSmall && widget.width <= clamp && widget.height <= clamp)
            {
                return;
            }

            // The inner calls pass no flag, so once past the check above the longer side is always
            // set to clamp.
            if (widget.width > widget.height)
            {
                EnlargeUIWidgetByWidth(widget, clamp);
            }
            else
            {
                EnlargeUIWidgetByHeight(widget, clamp);
            }
        }

		/// <summary>
		/// Unlike the single-clamp version this only shrinks, checking width then height, so a
		/// widget under both limits keeps its native size.
		/// </summary>
		public static void EnlargeUIWidgetIn(UIWidget widget, int width, int heigth)
		{
			widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			widget.MakePixelPerfect();

			if( widget.width > width)
			{
				widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				widget.width = width;
			}
			
			if(widget.height > heigth)
			{
				widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				widget.height = heigth;
			}
		}

        /// <summary>
        /// 根据物品解锁类型加载主角的徽章或称号。
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="category"></param>
        /// <param name="level"></param>
        public static void SetIconByItemUnlockCategory(UISprite sprite, int category, int level)
        {
            // Category 1 loads a medal icon and 2 a VIP icon; any other value leaves the sprite
            // unchanged.
            if (category == 1)
            {
                LoadMedalIcon(sprite, level);
            }
            else if (category == 2)
            {
                LoadVIPIcon(sprite, level);
            }
        }

        /// <summary>
        /// Input is [type, id, count, optional hours], and output is [icon, amount text, name],
        /// with a fourth, unset slot when the input has four or more entries. Null or single-entry
        /// input comes back as is. A prop, goods or skin that is not found leaves every slot null.
        /// Numeric fields go through int.Parse, which throws on text that is not a number.
        /// </summary>
        public static string[] FormatItems(string[] baeValue)
        {
            if (baeValue == null) return baeValue;
            if (baeValue.Length < 2) return baeValue;

            string[] result = new string[3];
            if(baeValue.Length >= 4){
                result = new string[4];
            }

            switch (baeValue[0])
            {
                case "prop":
                    //道具获取
                    MomoShopItem item = MomoShopItem.GetShopItemData(baeValue[1]);

                    if (item == null) break;
                    result[0] = item.icon;
                    switch (item.Category)
                    {
                        case MomoShopItem.eItemCategory.ExpRate:
                        case MomoShopItem.eItemCategory.CoinRate:
                            result[1] = "x1";
                            break;
                        case MomoShopItem.eItemCategory.Hron:
                            // The count is multiplied by the item's effect and truncated, so count
                            // 3 with effect 2 shows x6.
                            result[1] = "x" + (int)(int.Parse(baeValue[2]) * item.effect);
                            break;
                        case MomoShopItem.eItemCategory.RoomEnterEffect:
                            result[1] = item.effect + GUIMessages.NounDays;
                            break;
                        default:
                            result[1] = "x" + baeValue[2];
                            break;
                    }

                    if (baeValue.Length >= 4)
                    {//时间限制参数
                        if (!string.IsNullOrEmpty(baeValue[3]))
                        {
                            // A time limit overrides the amount text. 24 hours or more become
                            // whole days, with 50 giving 2 days; 1 to 23 stay as hours; 0, a
                            // negative value or an empty entry keeps the earlier text.
                            int time = int.Parse(baeValue[3]);
                            if (time >= 24)
                            {
                                time = (int)(time * 1.0f/24);
                                result[1] = time + GUIMessages.NounDays;
                            }
                            else if (time > 0 && time < 24)
                            {
                                result[1] = time + GUIMessages.NounHour;
                            }
                        }
                    }

                    result[2] = item.name;
                    break;
                case "goods":
                    //物品获取
                    int id = int.Parse(baeValue[1]);
                    MomoPlayerCharacterItem goods = MomoPlayerCharacterItem.FindCharacterItemByID(id);
                    if (goods == null) break;
                    result[0] = goods.Image;
                    result[1] = "x" + baeValue[2];
                    result[2] = goods.Name;

                    if (baeValue.Length >= 4)
                    {//时间限制参数
                        if (!string.IsNullOrEmpty(baeValue[3]))
                        {
                            int time = int.Parse(baeValue[3]);
                            if (time >= 24)
                            {
                                time = (int)(time * 1.0f / 24);
                                result[1] = time + GUIMessages.NounDays;
                            }
                            else if (time > 0 && time < 24)
                            {
                                result[1] = time + GUIMessages.NounHour;
                            }
                        }
                    }
                    break;
                case "skin":
                    //皮肤获取
                    MomoPlayerCharacterSkin skin = null;
                    if (!MomoClient.Instance.SkinsDB.TryGetValue(baeValue[1], out skin)) break;
                    result[0] = skin.Icon;
                    result[1] = string.Format(GUIMessages.NounValidityPeriodFormat, (skin.ValidTime / 24));
                    result[2] = skin.Name;

                    if (baeValue.Length >= 4)
                    {//时间限制参数
                        if (!string.IsNullOrEmpty(baeValue[3]))
                        {
                            int time = int.Parse(baeValue[3]);
                            if (time >= 24)
                            {
                                time = (int)(time * 1.0f / 24);
                                result[1] = time + GUIMessages.NounDays;
                            }
                            else if (time > 0 && time < 24)
                            {
                                result[1] = time + GUIMessages.NounHour;
                            }
                        }
                    }
                    break;
                default:
                    //服务器参数
                    result[0] = baeValue[0];
                    result[1] = baeValue[1];
                    result[2] = Config.Systems.GetSystemConfig(baeValue[0], string.Empty);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 加载勋章图标。
        /// </summary>
        /// <param name="_show"></param>
        /// <param name="_level"></param>
        public static void LoadMedalIcon(UISprite _show, int _level)
        {
            // Medal icons sit at id 800 plus level, so level 3 loads UIIcon_803.
            int id = _level + 800;
            LoadIcon(_show, id.ToString());
        }

        /// <summary>
        /// 加载Vip大图标。
        /// </summary>
        /// <param name="_show"></param>
        /// <param name="_level"></param>
        public static void LoadVIPIcon(UISprite _show, int _level)
        {
            // VIP icons use 700 plus level, so level 5 loads UIIcon_705.
            int id = _level + 700;
            LoadIcon(_show, id.ToString());
        }

        /// <summary>
        /// 根据原始（华丽）的id获取图标的新id
        /// </summary>
        /// <param name="_icon"></param>
        /// <returns></returns>
        public static string GetNewIconIdByOldIconId(string _icon)
        {
            //协议要求金币，钻石等货币固定id。
            switch (_icon)
            {
                // Currency names map to fixed numeric ids; any other id passes through unchanged.
                case "gold":
                    return "300";
                case "diamond":
                    return "301";
                case "exp":
                    return "302";
                case "physical":
                    return "303";
                case "money":
                    return "304";
            }

            return _icon;
        }

        public static void LoadIcon(UISprite _show, string _iconId)
        {
            LoadIcon(_show, _iconId, true);
        }
        /// <summary>
        /// A null sprite or an empty id does nothing. The id is mapped, then left-padded with zeros
        /// to three characters: 5 gives UIIcon_005, gold gives UIIcon_300, and longer ids such as
        /// 1234 are kept whole.
        /// </summary>
        public static void LoadIcon(UISprite _show, string _iconId, bool _makePerfect)
        {
            if (_show == null)
            {
            }
            else if (string.IsNullOrEmpty(_iconId))
            {
            }
            else
            {
                //协议要求金币，钻石等货币固定id。
                _iconId = GetNewIconIdByOldIconId(_iconId);

                _show.spriteName = "UIIcon_" + _iconId.PadLeft(3, '0');

                if (_makePerfect)
                {
                    _show.MakePixelPerfect();
                }
            }
        }
    }
}
