/*
 * Holds one menu entry's content, either a text string or a texture, along with its highlight
 * fade, visibility, selectability, drop-shadow and color settings. The constructor that is called
 * decides which drawing branch Draw takes later. A MenuScreen calls Update each frame to move
 * selectionFade toward the entry's highlight state. It then calls Draw, which turns that fade into
 * a pulsing scale and the screen's TransitionAlpha into the alpha of the text color. OnSelectEntry
 * raises Selected to any subscribers when the entry is chosen.
 */
#region Using Statements

using System;


using System.Linq;


using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;

#endregion

namespace TheCollector
{
	/// <summary>

	/// Helper class represents a single entry in a MenuScreen. By default this

	/// just draws the entry text string, but it can be customized to display menu

	/// entries in different ways. This also provides an event that will be raised

	/// when the menu entry is selected.

	/// </summary>

	internal class MenuEntry
	{
		#region Fields
		
		/// <summary>

		/// Drop shadow
		/// </summary>
		bool dropShadow;

		/// <summary>

		/// The text rendered for this entry.

		/// </summary>

		string text;

		/// <summary>

		/// Tracks a fading selection effect on the entry.

		/// </summary>

		/// <remarks>

		/// The entries transition out of the selection effect when they are deselected.

		/// </remarks>

		float selectionFade;



		/// <summary>

		/// The position at which the entry is drawn. This is set by the MenuScreen

		/// each frame in Update.

		/// </summary>

		Vector2 position;
		
		/// <summary>
		/// Texture to use for Texturized Entry buttons
		/// </summary>
		Texture2D texture;

		/// <summary>
		/// Whether the custom draw color is used
		/// </summary>
		bool useCustomDrawColor;

		/// <summary>
		/// Custom draw color
		/// </summary>
		Color customColor;
		#endregion



		#region Properties
		/// <summary>

		/// Gets or sets the text of this menu entry.

		/// </summary>

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		/// <summary>

		/// Gets or sets the position at which to draw this menu entry.

		/// </summary>

		public Vector2 Position
		{
			get 
			{
				return position; 
			}
			set 
			{
				position = value; 
			}
		}

		/// <summary>

		/// Gets or sets the color at which to draw this menu entry
		/// </summary>

		public Color DrawColor
		{
			get
			{
				return customColor;
			}
			set
			{
				customColor = value;
				// Setting any color, even white, turns the custom color on for the texture and
				// positioned-text branches of Draw, and nothing here turns it off again.
				useCustomDrawColor = true;
			}
		}

		/// <summary>

		/// Tracks whether entry can be selected by the user. By default this is true.

		/// </summary>

		public bool Selectable
		{
			get
			{
				return isSelectable;
			}
			set
			{
				isSelectable = value;
			}
		}
		/// <summary>

		/// Tracks whether entry should be displayed. By default this is true.

		/// </summary>

		public bool Visible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
			}
		}

		/// <summary>

		/// Add a drop shadow under the menu entry text
		/// </summary>

		public bool DropShadow
		{
			get
			{
				return dropShadow;
			}
			set
			{
				dropShadow = value;
			}
		}
		public Texture2D Texture
		{
			get
			{
				return texture;
			}
			set
			{
				texture = value;
			}
		}
		#endregion
		#region Events
		/// <summary>

		/// Event raised when the menu entry is selected.

		/// </summary>

		public event EventHandler<EventArgs> Selected;

		/// <summary>

		/// Method for raising the Selected event.

		/// </summary>

		protected internal virtual void OnSelectEntry()
		{
			// With no subscribers, picking the entry does nothing; handlers receive this entry as
			// sender and EventArgs.Empty.
			if (Selected != null)
				Selected(this, EventArgs.Empty);
		}
		#endregion
		/// <summary>
		/// These flags pick the Draw branch: the text-only constructor leaves useDefaultPosition
		/// true, the positioned-text constructor clears it, and the texture constructor clears it
		/// and sets useTexture.
		/// </summary>
		private bool useDefaultPosition = true;
		private bool isSelectable = true;
		private bool isVisible = true;
		private bool useTexture = false;






		#region Initialization



		/// <summary>

		/// Constructs a new menu entry with the specified text.

		/// </summary>

		public MenuEntry(string text)
		{
			// position stays Vector2.Zero until it is set through Position.
			this.text = text;
		}



		/// <summary>

		/// Constructs a new menu entry with the specified text and position
		/// </summary>

		public MenuEntry(string text, Vector2 position)
		{
			this.text = text;

			this.position = position;
			useDefaultPosition = false;
		}

		/// <summary>

		/// Constructs a new menu entry with the specified texture and position
		/// </summary>

		public MenuEntry(Vector2 position, Texture2D texture)
		{
			this.texture = texture;

			this.position = position;
			useDefaultPosition = false;
			useTexture = true;

		}

		#endregion



		#region Update and Draw

		/// <summary>

		/// Updates the menu entry.

		/// </summary>

		public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
		{
			const float PULSE_SPEED = 4.0f;

			float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * PULSE_SPEED;
			// Clearing the local isSelected means a non-selectable entry fades back to zero even
			// while the screen highlights it.
			if (isSelectable == false)
			{
				if (isSelected == true)
				{
					isSelected = false;
				}
			}
			// The clamps keep selectionFade within 0 to 1, which Draw multiplies into the pulse;
			// at 60 frames per second fadeSpeed is about 0.067, so a full fade takes about 0.25
			// seconds.
			if (isSelected)
				selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
			else
				selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
		}



		/// <summary>

		/// Draws the menu entry. This can be overridden to customize the appearance.

		/// </summary>

		public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
		{
			Color color = isSelected ? Color.Yellow : Color.White;
			// Pulsate the size of the selected menu entry.

			double time = gameTime.TotalGameTime.TotalSeconds;



			// Sin returns -1 to 1, so pulsate runs from 0 to 2 and repeats every 2π/6, about 1.05
			// seconds.
			float pulsate = (float)Math.Sin(time * 6) + 1;



			// At selectionFade 1 the scale swings between 1 and 1.1, and at 0 it stays exactly 1,
			// so entries that are not highlighted don't pulse.
			float scale = 1 + pulsate * 0.05f * selectionFade;

			// Modify the alpha to fade text out during transitions.

			color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

			// Draw text, centered on the middle of each line.
			ScreenManager manager = screen.ScreenManager;

			SpriteBatch spriteBatch = manager.SpriteBatch;

			SpriteFont font = manager.Font;
			// The origin vertically centers the drawing on position.Y, using integer division, so
			// a LineSpacing of 25 gives 12; textures also get this font-based offset.
			Vector2 origin = new Vector2(0, font.LineSpacing / 2);

			// The default branch is tested first, and it ignores any custom color.
			if (useDefaultPosition)
			{
				//Draw drop shadow
				if ((dropShadow == true) && (isVisible == true))
				{
					// The shadow is drawn first and one pixel down and right, so the text drawn
					// after it covers all but that edge.
					spriteBatch.DrawString(font, text, new Vector2(position.X + 1, position.Y + 1), Color.Black, 0, origin, scale, 0, 0);
				}
				//Draw text
				if (isVisible)
				{
					spriteBatch.DrawString(font, text, new Vector2(position.X, position.Y),
						isSelectable ? color : Color.Gray, 0, origin, scale, 0, 0);
				}   
			}
			else if (useTexture == true)
			{
				// A texture is drawn untinted (white) unless DrawColor was set, and this branch
				// never draws a drop shadow.
				Color textureColor = Color.White;
				if (useCustomDrawColor == true)
				{
					textureColor = customColor;
				}											 
				//Draw texture
				if (isVisible)
				{
					spriteBatch.Draw(texture, this.position,
						null, isSelectable ? textureColor : Color.Gray, 0, origin, scale, 0, 0);				
				}   
			}
			else
			{

				//Draw drop shadow
				if ((dropShadow == true) && (isVisible == true))
				{
					spriteBatch.DrawString(font, text, new Vector2(Position.X + 1, Position.Y + 1), Color.Black, 0, origin, scale, 0, 0);
				}
				// A set custom color is used as given, replacing both the yellow highlight and the
				// TransitionAlpha applied to color.
				Color drawColor = customColor;
				if (useCustomDrawColor == false)
				{
					drawColor = color;
				}							 
				//Draw text
				if (isVisible)
				{
					spriteBatch.DrawString(font, text, new Vector2(this.position.X, this.position.Y),
						isSelectable ? drawColor : Color.Gray, 0, origin, scale, 0, 0);					
				}   
			}
		}

		public virtual int GetHeight(MenuScreen screen)
		{
			// Every entry reports the font's line spacing as its height, even one that draws a
			// texture.
			return screen.ScreenManager.Font.LineSpacing;
		}
		#endregion
	}
}
