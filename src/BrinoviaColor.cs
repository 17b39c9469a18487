/*
 * Provides two shared foreground/background color pairs, each built lazily on first access and
 * then returned as the same instance; both use opaque white for the foreground.
 */
using UnityEngine;

public class BrinoviaColor
{
	private static BrinoviaColor _cGreen = null;
	private static BrinoviaColor _cRed = null;

	public Color Foreground { get; private set; }
	public Color Background { get; private set; }

	public static BrinoviaColor Green
	{
		get
		{
			if (_cGreen == null)
			{
				// This background comes from parsing an HTML hex string, while Red uses literal
				// RGB components.
				ColorUtility.TryParseHtmlString("#2F7CC1", out Color _c);
				_cGreen = new BrinoviaColor()
				{
					Foreground = new Color(1, 1, 1, 1),
					Background = _c
				};
			}

			return _cGreen;
		}
	}

	public static BrinoviaColor Red
	{
		get
		{
			if (_cRed == null)
			{
				_cRed = new BrinoviaColor()
				{
					Foreground = new Color(1, 1, 1, 1),
					Background = new Color(0.9433962f, 0.3684191f, 0.2714489f, 1)
				};
			}

			return _cRed;
		}
	}
}
