/*
 * Draws one atlas element repeated in a grid of tilesX by tilesY, with one quad facet per tile.
 * The constructor reserves the facets and a local array of four vertices per tile.
 * UpdateLocalVertices fills that array with each tile's corners around the sprite's anchor.
 * PopulateRenderLayer then writes color, transformed vertices and the element's full UVs for every
 * tile into the render layer, starting at the sprite's first facet. Refresh marks the mesh dirty
 * to ask for that write again.
 */
using UnityEngine;

public class TiledSprite : FSprite {

    /// <summary>
    /// Local corners for every tile, four per facet in top-left, top-right, bottom-right,
    /// bottom-left order, matching the UV order in PopulateRenderLayer.
    /// </summary>
    private Vector2[] _gridVertices ;
    private int _nrOfVertices ;

    private int _tilesX;
    private int _tilesY;

    public TiledSprite(string elementName, int tilesX, int tilesY) : base() {
        _tilesX = tilesX;
        _tilesY = tilesY;
        int nrOfFacets = tilesX * tilesY;

        // Reserves one quad facet per tile. _gridVertices is still null until after Init returns.
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), nrOfFacets);

        _nrOfVertices = tilesX * tilesY * 4;
        _gridVertices = new Vector2[_nrOfVertices];

        // Marks alpha dirty so the tile color gets computed.
        _isAlphaDirty = true;

        UpdateLocalVertices();
    }

    /// <summary>
    /// Marks the mesh dirty so the tiles are written to the render layer again.
    /// </summary>
    public void Refresh() {
        _isMeshDirty = true;
    }

    /// <summary>
    /// The whole sprite spans the element's source size times the tile counts, offset by the
    /// anchor.
    /// </summary>
    override public void UpdateLocalVertices() {

        // Any call made before the array exists skips the grid and only runs the base update.
        if (_gridVertices != null) {
            float totalWidth = element.sourceSize.x * _tilesX;
            float totalHeight = element.sourceSize.y * _tilesY;

            float xOffset = -(_anchorX * totalWidth);
            float yOffset = -(_anchorY * totalHeight);

            // Works out to the element's source size; with zero tiles the loops below do not run.
            float tileWidth = totalWidth / _tilesX;
            float tileHeight = totalHeight / _tilesY;

            for (int tileRow = 0; tileRow < _tilesY; tileRow++) {
                for (int tileColumn = 0; tileColumn < _tilesX; tileColumn++) {
                    int facetIndex = tileRow * _tilesX + tileColumn;

                    int gridIndex0 = facetIndex * 4 + 0;
                    int gridIndex1 = facetIndex * 4 + 1;
                    int gridIndex2 = facetIndex * 4 + 2;
                    int gridIndex3 = facetIndex * 4 + 3;

                    // Example: a 32 by 32 element in a 3 by 2 grid at anchor 0.5 gives offsets -48
                    // and -32; the tile in row 1, column 2 is facet 5 with corners (16,32),
                    // (48,32), (48,0) and (16,0).
                    _gridVertices[gridIndex0].x = xOffset + tileWidth * tileColumn;
                    _gridVertices[gridIndex0].y = yOffset + tileHeight * tileRow + tileHeight;

                    _gridVertices[gridIndex1].x = xOffset + tileWidth * tileColumn + tileWidth;
                    _gridVertices[gridIndex1].y = yOffset + tileHeight * tileRow + tileHeight;

                    _gridVertices[gridIndex2].x = xOffset + tileWidth * tileColumn + tileWidth;
                    _gridVertices[gridIndex2].y = yOffset + tileHeight * tileRow;

                    _gridVertices[gridIndex3].x = xOffset + tileWidth * tileColumn;
                    _gridVertices[gridIndex3].y = yOffset + tileHeight * tileRow;
                }
            }
        }

        // Base update also runs, since the code never skips it.
        base.UpdateLocalVertices();

    }


    /// <summary>
    /// Overwrites every facet's data, using the same per-tile index math in each of its three
    /// passes.
    /// </summary>
    override public void PopulateRenderLayer() {

        // Writes nothing unless the sprite is on stage and has been given facets in a render
        // layer.
        if (_isOnStage && _firstFacetIndex != -1) {
            _isMeshDirty = false;

            // Render layer arrays are shared, so each index is offset by four times this sprite's
            // first facet.
            int gridStart = _firstFacetIndex * 4;

            // COLORS //
            Color[] cols = _renderLayer.colors;

            for (int tileRow = 0; tileRow < _tilesY; tileRow++) {
                for (int tileColumn = 0; tileColumn < _tilesX; tileColumn++) {
                    int facetIndex = tileRow * _tilesX + tileColumn;

                    int globalGridIndex0 = gridStart + facetIndex * 4 + 0;
                    int globalGridIndex1 = gridStart + facetIndex * 4 + 1;
                    int globalGridIndex2 = gridStart + facetIndex * 4 + 2;
                    int globalGridIndex3 = gridStart + facetIndex * 4 + 3;

                    // Every tile gets the same alpha-adjusted color.
                    cols[globalGridIndex0] = _alphaColor;
                    cols[globalGridIndex1] = _alphaColor;
                    cols[globalGridIndex2] = _alphaColor;
                    cols[globalGridIndex3] = _alphaColor;
                }
            }

            // _vertices //

            Vector3[] verts = _renderLayer.vertices;

            for (int tileRow = 0; tileRow < _tilesY; tileRow++) {
                for (int tileColumn = 0; tileColumn < _tilesX; tileColumn++) {
                    int facetIndex = tileRow * _tilesX + tileColumn;

                    int globalGridIndex0 = gridStart + facetIndex * 4 + 0;
                    int globalGridIndex1 = gridStart + facetIndex * 4 + 1;
                    int globalGridIndex2 = gridStart + facetIndex * 4 + 2;
                    int globalGridIndex3 = gridStart + facetIndex * 4 + 3;

                    // Subtracting gridStart maps the layer index back to the local grid array;
                    // each corner is transformed by the concatenated matrix at depth 0.
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[globalGridIndex0], _gridVertices[globalGridIndex0 - gridStart], 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[globalGridIndex1], _gridVertices[globalGridIndex1 - gridStart], 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[globalGridIndex2], _gridVertices[globalGridIndex2 - gridStart], 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[globalGridIndex3], _gridVertices[globalGridIndex3 - gridStart], 0f);
                }
            }

            // uv's //

            Vector2[] uvs = _renderLayer.uvs;

            for (int tileRow = 0; tileRow < _tilesY; tileRow++) {
                for (int tileColumn = 0; tileColumn < _tilesX; tileColumn++) {
                    int facetIndex = tileRow * _tilesX + tileColumn;

                    int globalGridIndex0 = gridStart + facetIndex * 4 + 0;
                    int globalGridIndex1 = gridStart + facetIndex * 4 + 1;
                    int globalGridIndex2 = gridStart + facetIndex * 4 + 2;
                    int globalGridIndex3 = gridStart + facetIndex * 4 + 3;

                    // Every tile gets the element's full UV rectangle, so each shows the whole
                    // image.
                    uvs[globalGridIndex0] = _element.uvTopLeft;
                    uvs[globalGridIndex1] = _element.uvTopRight;
                    uvs[globalGridIndex2] = _element.uvBottomRight;
                    uvs[globalGridIndex3] = _element.uvBottomLeft;
                }
            }

            // Tells the render layer its arrays changed.
            _renderLayer.HandleVertsChange();
        }
    }

    public virtual int tilesX {
        get { return _tilesX; }
    }

    public virtual int tilesY {
        get { return _tilesY; }
    }

}
