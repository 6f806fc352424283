/*
 * Shows another player's score at its height in the game world as a tinted splatter behind either
 * a profile photo or the player's alias. Reset configures the marker from a Score. If photos are
 * supported but the texture is not ready yet, Update retries SwitchToProfilePhoto each frame until
 * it succeeds or the marker scrolls below visibleY. SwitchToProfilePhoto registers the texture
 * with AdditionalTexturesManager under the player id so a sprite can use that id as its element
 * name.
 */
using System;
using UnityEngine;

// ------------------------------------------------------------------------------------------------

public class RemoteScoreMarker : FContainer {
	private FSprite _splatter;
	private FSliceSprite _background;
	private FLabel _labelName;
	private FSprite _photo;
	/// <summary>
	/// Game height of the score; Update subtracts the scroll offset from it.
	/// </summary>
	private float _gameY;
	private float _gameWidth;
	private float _visibleY;
	/// <summary>
	/// Set while a profile photo may still arrive; Update keeps retrying while it is true.
	/// </summary>
	private bool _checkForProfilePhoto;
	private string _playerId;

	// --------------------------------------------------------------------------------------------

	public RemoteScoreMarker(float gameWidth, float visibleY) {
		_gameWidth = gameWidth;
		_visibleY = visibleY;
		_splatter = new FSprite("Splatter3");
		_splatter.rotation = NMRandom.Float(360);
		_splatter.alpha = 0.7f;
		_splatter.scale = 1.35f;
		AddChild(_splatter);
		_background = new FSliceSprite("Profile_Border", 200, 200, 20, 20, 20, 20);
		AddChild(_background);
		_labelName = new FLabel("Font", "TEMP");
		_labelName.color = Defines.TEXT_COLOR;
		AddChild(_labelName);
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Reset(Score score) {
		// Each reuse picks one of two splatter images at random.
		_splatter.SetElementByName(NMRandom.PlusMin() < 0 ? "Splatter3" : "Splatter4");
		
		_playerId = score.playerId;
		// Alpha is restored because an earlier alias with no printable characters may have set it
		// to 0.
		alpha = 1f;

		// Continue with alias if no profile photo.
		bool showAlias = false;
		if (ScoresAndAchievementsManager.instance.profilePhotosSupported) {
			_checkForProfilePhoto = true;
			UnityEngine.Texture tex = ScoresAndAchievementsManager.instance.GetProfilePhotoTexture(score.playerId);
			// The photo can come from the scores manager or from a texture already loaded under
			// this player id.
			if (tex != null || AdditionalTexturesManager.instance.Contains(score.playerId)) {
				SwitchToProfilePhoto();
			} else {
				showAlias = true;
			}
		} else {
			showAlias = true;
			_checkForProfilePhoto = false;
		}
		
		if (showAlias) {
			// Check for renderable name. Hide if not, otherwise show name.
			if (NMUtils.HasPrintableCharacters(Futile.atlasManager.GetFontWithName("Font"), score.alias)) {
				if (_photo != null) {
					_photo.isVisible = false;
				}
				_labelName.isVisible = true;
				_labelName.text = score.alias;
				_labelName.isVisible = true;
			} else {
				// An alias the font cannot draw hides the whole marker rather than showing an
				// empty label.
				alpha = 0f;
			}
			// Background spans the label plus GUI_SPACING on each side.
			_background.width = _labelName.textRect.width + Defines.GUI_SPACING * 2;
			_background.height = _labelName.textRect.height;
		} else {
			_labelName.isVisible = false;
			if (_photo != null) {
				_photo.isVisible = true;
			}
		}
		
		// E.g. a score of twice SCORE_PER_CELL sits two cell heights up.
		_gameY = score.score * Defines.CELL_HEIGHT * (1f / Defines.SCORE_PER_CELL);
		// For non-negative scores, score % 3 picks a column: 0 a quarter screen left, 1 centre, 2
		// a quarter screen right.
		x = ((score.score % 3) - 1) * Futile.screen.halfWidth * 0.5f;
		// Clamped so the label plus spacing stays inside the game width; label width is used even
		// when a photo shows.
		if (x - _labelName.textRect.width * 0.5f - Defines.GUI_SPACING < -_gameWidth * 0.5f) {
			x = -_gameWidth * 0.5f + _labelName.textRect.width * 0.5f + Defines.GUI_SPACING;
		}
		if (x + _labelName.textRect.width * 0.5f + Defines.GUI_SPACING > _gameWidth * 0.5f) {
			x = _gameWidth * 0.5f - _labelName.textRect.width * 0.5f - Defines.GUI_SPACING;
		}
		rotation = NMRandom.Range(-10, 10);
		int colorIndex = 0;
		switch (Settings.instance.splatterColor) {
		case 0:
			colorIndex = 0;
			break;
		case 1:
			colorIndex = 1;
			break;
		case 2:
			colorIndex = 2;
			break;
		case 3:
			colorIndex = 3;
			break;
		case 4:
			colorIndex = 4;
			break;
		case 5:
			// Colour comes from position; the Mod below wraps any index, including negatives, into
			// the colour array.
			colorIndex = (int) x + (int) y;
			break;
		}
		_splatter.color = Defines.SPLATTER_COLORS[RXMath.Mod(colorIndex, Defines.SPLATTER_COLORS.Length)];
	}
	
	// --------------------------------------------------------------------------------------------
	
	private void SwitchToProfilePhoto() {
		// Does nothing until a texture is available; on success it clears the retry flag.
		if (AdditionalTexturesManager.instance.Contains(_playerId)
		|| ScoresAndAchievementsManager.instance.GetProfilePhotoTexture(_playerId) != null) {
			_labelName.isVisible = false;
			if (!AdditionalTexturesManager.instance.Contains(_playerId)) {
				UnityEngine.Texture tex = ScoresAndAchievementsManager.instance.GetProfilePhotoTexture(_playerId);
				// Loading under the player id lets the photo sprite find its element by that name.
				AdditionalTexturesManager.instance.LoadTexture(_playerId, tex);
			}
			if (_photo == null) {
				_photo = new FSprite(_playerId);
				_photo.width = 50f;
				_photo.height = 50f;
				AddChild(_photo);
				
			} else {
				_photo.SetElementByName(_playerId);
				_photo.isVisible = true;
			}
			// Background leaves an 8-pixel border on each side of the photo.
			_background.width = _photo.width + 16;
			_background.height = _photo.height + 16;
			_checkForProfilePhoto = false;
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Update(float time, float offsetY) {
		y = _gameY - offsetY;
		if (_checkForProfilePhoto) {
			SwitchToProfilePhoto();
			// Polling stops once the splatter's lower edge is below visibleY.
			if (y - _splatter.height * 0.5f < _visibleY) {
				_checkForProfilePhoto = false;
			}
		}
	}
	
	// ============================================================================================
	// ACCESSORS
	// --------------------------------------------------------------------------------------------

	public float height { get { return _splatter.textureRect.height; } }
	public float gameY { get { return _gameY; } }
}
