/*
 * Scrolls a tiled background behind the stage and swaps in a new tiled texture for each level.
 * NextBackground builds a grid of tiles big enough to cover the screen. It keeps the outgoing grid
 * alive as _previousBackground until the new grid wraps once. HandleUpdate is registered in the
 * constructor and runs every frame. It places each grid at the shared _offsetY (set through
 * offsetY) plus that grid's own start offset, and moves a grid up one tile height once it sinks
 * below the screen. Reset removes both grids and zeroes the offset; a single instance is created
 * lazily on first use of instance.
 */
using UnityEngine;

public class Background : FContainer {

    private static int nrOfBackgrounds = 10;

	private static Background _instance;

	/// <summary>
	/// Scroll position shared by both grids; each grid adds its own start offset to it.
	/// </summary>
	private float _offsetY = 0f;
	
	private TiledSprite _currentBackground;
	private float _currentBackgroundStartOffset;
	
	private TiledSprite _previousBackground;
	private float _previousBackgroundStartOffset;

	public Background () {
		ListenForUpdate(HandleUpdate);
	}

	public void Init() {
	}
	
	public void Enable() {
		if (this.stage == null) {
			MmmFingersMain.stageBackground.AddChild(this);
		}
	}

	public void Disable() {
		RemoveFromContainer();
	}

	public void Reset() {
		if (_currentBackground != null) {
			_currentBackground.RemoveFromContainer();
			_currentBackground = null;
		}
		if (_previousBackground != null) {
			_previousBackground.RemoveFromContainer();
			_previousBackground = null;
		}
        this._offsetY = 0f;
	}

    public void NextBackground(int levelNr, float startOffset, ParticleSystems particleSystem, FContainer particleLayer) {
        float scaleInv = 1 / this.scale;

        // Background textures cycle by level, so level 23 uses "Background3".
        int backgroundIdx = levelNr % nrOfBackgrounds;

        // The outgoing background keeps scrolling until the new one wraps once, hiding the seam
        // between them; one still waiting for that from an earlier call goes now.
        if (this._previousBackground != null) {
            this._previousBackground.RemoveFromContainer();
        }
        this._previousBackground = this._currentBackground;
		this._previousBackgroundStartOffset = this._currentBackgroundStartOffset;

        float backgroundSize = 2f;

        FAtlasElement fae = Futile.atlasManager.GetElementWithName("Background" + backgroundIdx);
        // stage size scaled down so things fit on subsequent rows
        int columns = (int)((Futile.screen.width * scaleInv) / (fae.sourceRect.width * backgroundSize)) + 1;
        int rows = (int)((Futile.screen.height * scaleInv) / (fae.sourceRect.height * backgroundSize)) + 2;

        this._currentBackground = new TiledSprite("Background" + backgroundIdx, columns, rows);
        this._currentBackground.scale = backgroundSize;
        this._currentBackground.shader = MmmFingersMain.backgroundShader;
        // With anchorY 0 the grid's y is its bottom edge, which the wrap test in HandleUpdate
        // compares against.
        this._currentBackground.anchorY = 0f;
		this._currentBackgroundStartOffset = startOffset;
		this._currentBackground.y = this._offsetY + this._currentBackgroundStartOffset;

        this.AddChild(this._currentBackground);
    }

    public void HandleUpdate() {
		if (this._currentBackground != null) {
			// y is recomputed from the offset every frame rather than moved step by step, so a
			// wrap must also shift the start offset or the next frame would undo it.
			this._currentBackground.y = this._offsetY + this._currentBackgroundStartOffset;
			// Wraps once the bottom edge falls one full tile below the screen's lower edge. With
			// halfHeight 384, scale 1 and a 256-high texture drawn at 2, the threshold is -384 -
			// 512 = -896; moving up by 512 is invisible because the tiles repeat.
			if (this._currentBackground.y < -Futile.screen.halfHeight * (1 / this.scale) - this._currentBackground.element.sourceRect.height * this._currentBackground.scale) {
				this._currentBackground.y += this._currentBackground.element.sourceRect.height * this._currentBackground.scale;
				this._currentBackgroundStartOffset += this._currentBackground.element.sourceRect.height * this._currentBackground.scale;
				// The first wrap of the new grid is the point at which the old grid is dropped.
				if (this._previousBackground != null) {
					this._previousBackground.RemoveFromContainer();
					this._previousBackground = null;
				}
			}
		}
		// Until then the old grid wraps on its own in the same way, so it keeps filling the
		// screen.
		if (this._previousBackground != null) {
			this._previousBackground.y = this._offsetY + this._previousBackgroundStartOffset;
			if (this._previousBackground.y < -Futile.screen.halfHeight * (1 / this.scale) - this._previousBackground.element.sourceRect.height * this._previousBackground.scale) {
                this._previousBackground.y += this._previousBackground.element.sourceRect.height * this._previousBackground.scale;
				this._previousBackgroundStartOffset += this._previousBackground.element.sourceRect.height * this._previousBackground.scale;
            }
        }
    }

	public float offsetY { set { _offsetY = value; } }

	public static Background instance {
		get {
			if (_instance == null) {
				_instance = new Background();
			}
			
			return _instance;
		}
	}
}
