/*
 * Turns logged play-test positions into a heat map over the X/Z floor plane. Each Render method
 * filters the session log, ResetGrid sizes a float grid around the chosen points, Splat adds a
 * round brush with quadratic fall-off, and ApplyGrid turns the grid into a bitmap texture on a
 * scene object placed over the area. The grid, origin, texel size and peak value are shared state
 * that every render rebuilds, so renders of one layer must not interleave. The object is hidden
 * while Visible is off or its opacity is at or below GlobalConfig.MIN_OPACITY.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Tools
{
    /// <summary>
    /// One heat-map layer of the GameplayAnalyser: a grid over the floor plane (X/Z) into which
    /// the logged positions of a play-test session are splatted with a round brush. The layer is
    /// shown as a geometric object in the world's scene, tinted with the layer's colour scheme.
    /// </summary>
    public class GameplayStatsMap
    {
        /// <summary>
        /// Chooses the layer's tint in GetSchemeColor; PlayersMovement has no case there and falls
        /// to the white default.
        /// </summary>
        public enum ColorScheme
        {
            PlayersMovement,
            CpuPlayer1,
            CpuPlayer2,
            HumanPlayer1,
            HumanPlayer2,
            EnemiesDies
        }

        /// <summary>
        /// Size of a texel in world units at TexelMultipler 1.
        /// </summary>
        public static readonly float BASE_TEXEL_SIZE = 4.0f;

        /// <summary>
        /// Height of the lowest layer above the floor; each further layer lies a bit higher.
        /// </summary>
        public static readonly float LAYER_HEIGHT_STEP = 0.1f;

        /// <summary>
        /// ResetGrid enlarges the texels so that the longer side spans at most this many texels,
        /// plus one edge cell.
        /// </summary>
        public static readonly int MAX_GRID_SIZE = 1024;

        private GeometricObject geometricObject_;
        private Material material_;
        private ColorScheme colorScheme_ = ColorScheme.PlayersMovement;
        private float texelMultipler_ = 1.0f;
        private bool visible_ = true;
        private float height_;

        /// <summary>
        /// The grid stays empty until a render has points; Splat skips an empty grid.
        /// </summary>
        private float[,] grid_ = new float[0, 0];
        private float originX_;
        private float originZ_;
        private float texelSize_ = BASE_TEXEL_SIZE;
        /// <summary>
        /// The largest cell value after the last render, used both as the layer's opacity and to
        /// normalise the image.
        /// </summary>
        private float maxValue_;

        public GameplayStatsMap(GameWorld gameWorld, string name, int index)
        {
            // Layer index 0 lies 0.1 above the floor and index 2 lies at 0.3, so stacked layers do
            // not share one plane.
            height_ = LAYER_HEIGHT_STEP * (index + 1);

            material_ = new Material();
            material_.DoubleSided = true;
            material_.BlendMode = BlendMode.Additive;
            // Zero opacity together with Visible = false keeps a new layer out of sight until a
            // render gives it data.
            material_.Opacity = 0.0F;

            geometricObject_ = new GeometricObject();
            geometricObject_.Name = name;
            geometricObject_.Materials.Add(material_);
            geometricObject_.Lighting = false;
            geometricObject_.AffectedByFog = false;
            geometricObject_.Visible = false;

            // The object is added to the world's scene here, and nothing in this class removes it.
            gameWorld.Scene.Objects.Add(geometricObject_);

            UpdateMaterial();
        }

        public ColorScheme ColorSchemeProp
        {
            get { return colorScheme_; }
            set
            {
                colorScheme_ = value;
                UpdateMaterial();
            }
        }

        public float TexelMultipler
        {
            get { return texelMultipler_; }
            // A higher multiplier means smaller texels: 2 gives 2-unit texels and 0.5 gives 8-unit
            // ones. The value takes effect on the next render, when ResetGrid reads it.
            set { texelMultipler_ = Functions.Clamp(value, 0.1F, 100.0F); }
        }

        public bool Visible
        {
            get { return visible_; }
            set
            {
                visible_ = value;
                // Visibility also depends on the current opacity, so switching on an empty layer
                // leaves it hidden.
                UpdateMaterial();
            }
        }

        /// <summary>
        /// Movement of both players, whoever controls them.
        /// </summary>
        public void RenderPlayersMovement(GameplaySessionLogger data, float timeThreshold, float brushRadius, float brushStrength, int interpolationSteps)
        {
            // The filter accepts every sample from either player; only dying or dead samples break
            // the paths.
            RenderPaths(data, timeThreshold, brushRadius, brushStrength, interpolationSteps,
                (GameplaySessionLogger.GSActionPlayerPosition act) => true);
        }

        /// <summary>
        /// Positions of one player (1 or 2) while controlled by the AI (cpu) or by a human.
        /// </summary>
        public void RenderPlayerPos(GameplaySessionLogger data, float timeThreshold, float brushRadius, float brushStrength, int interpolationSteps, int playerId, bool cpu)
        {
            // For example, playerId 2 with cpu false keeps only the samples where player 2 was
            // controlled by a human.
            RenderPaths(data, timeThreshold, brushRadius, brushStrength, interpolationSteps,
                (GameplaySessionLogger.GSActionPlayerPosition act) => act.PlayerId == playerId && act.IsControlledByAi == cpu);
        }

        /// <summary>
        /// Places where enemies were destroyed.
        /// </summary>
        public void RenderEnemiesDies(GameplaySessionLogger data, float timeThreshold, float brushRadius, float brushStrength)
        {
            List<Vector3> points = new List<Vector3>();
            if (data != null)
            {
                foreach (GameplaySessionLogger.GSActionBase action in data.LoggedActions)
                {
                    GameplaySessionLogger.GSActionNpcEvent npcEvent = action as GameplaySessionLogger.GSActionNpcEvent;
                    if (npcEvent == null) continue;
                    // Events logged after timeThreshold are skipped, so the map shows the session
                    // only up to that time.
                    if (npcEvent.TimeStamp > timeThreshold) continue;
                    if (npcEvent.ActType != GameplaySessionLogger.GSActionNpcEvent.ActionType.Destroyed) continue;
                    // Destroyed events of objects named as player 1 or player 2 are skipped, which
                    // leaves every other destroyed object.
                    if (npcEvent.GameObjectName == GlobalConfig.NAME_PLAYER_1 || npcEvent.GameObjectName == GlobalConfig.NAME_PLAYER_2) continue;

                    points.Add(npcEvent.Position);
                }
            }

            ResetGrid(points, brushRadius);
            foreach (Vector3 point in points)
            {
                Splat(point, brushRadius, brushStrength);
            }
            // Each death is a single splat at full strength, with no interpolation between points.
            ApplyGrid(points.Count > 0);
        }

        private void RenderPaths(GameplaySessionLogger data, float timeThreshold, float brushRadius, float brushStrength, int interpolationSteps,
            Predicate<GameplaySessionLogger.GSActionPlayerPosition> filter)
        {
            // one path per player, broken where the player dies or the filter rejects a sample
            List<List<Vector3>> paths = new List<List<Vector3>>();
            List<Vector3> points = new List<Vector3>();
            // openPaths maps a player id to the path currently being extended; paths keeps every
            // path in the order it was opened, including closed ones.
            Dictionary<int, List<Vector3>> openPaths = new Dictionary<int, List<Vector3>>();

            if (data != null)
            {
                foreach (GameplaySessionLogger.GSActionBase action in data.LoggedActions)
                {
                    GameplaySessionLogger.GSActionPlayerPosition pos = action as GameplaySessionLogger.GSActionPlayerPosition;
                    if (pos == null) continue;
                    if (pos.TimeStamp > timeThreshold) continue;

                    if (pos.IsDyingOrDead || !filter(pos))
                    {
                        // Closing the open path makes the player's next accepted sample start a
                        // new path, so no trail is drawn across a death or a filtered gap.
                        openPaths.Remove(pos.PlayerId);
                        continue;
                    }

                    List<Vector3> path;
                    if (!openPaths.TryGetValue(pos.PlayerId, out path))
                    {
                        path = new List<Vector3>();
                        openPaths.Add(pos.PlayerId, path);
                        paths.Add(path);
                    }
                    path.Add(pos.Position);
                    // points gathers every accepted sample, only so that ResetGrid can size the
                    // grid.
                    points.Add(pos.Position);
                }
            }

            ResetGrid(points, brushRadius);

            // An interpolationSteps below 1 counts as 1, which splats only the logged positions
            // themselves.
            int steps = Math.Max(1, interpolationSteps);
            foreach (List<Vector3> path in paths)
            {
                for (int i = 0; i < path.Count; i++)
                {
                    if (i == 0)
                    {
                        // The first sample of a path is splatted at full strength, because there
                        // is no earlier sample to interpolate from.
                        Splat(path[i], brushRadius, brushStrength);
                        continue;
                    }

                    // samples between the logged positions, so a path is drawn as a trail, not as dots
                    for (int s = 1; s <= steps; s++)
                    {
                        float t = (float)s / steps;
                        // A segment gets steps splats of brushStrength / steps, and the last one
                        // lands on the later sample. With steps 4, quarter-strength splats fall at
                        // t = 0.25, 0.5, 0.75 and 1, so a segment adds about one brush regardless
                        // of the step count.
                        Splat(Vector3.Lerp(path[i - 1], path[i], t), brushRadius, brushStrength / steps);
                    }
                }
            }

            // hasData is false when no sample passed the filters, which leaves the layer hidden.
            ApplyGrid(points.Count > 0);
        }

        private void ResetGrid(List<Vector3> points, float brushRadius)
        {
            maxValue_ = 0.0f;
            // The texel size is recomputed on every render, so a changed TexelMultipler applies
            // here before any coarsening below.
            texelSize_ = BASE_TEXEL_SIZE / texelMultipler_;

            if (points.Count == 0)
            {
                // With no points the grid is empty, and Splat and ApplyGrid treat that as nothing
                // to draw.
                grid_ = new float[0, 0];
                return;
            }

            float minX = float.MaxValue, minZ = float.MaxValue;
            float maxX = float.MinValue, maxZ = float.MinValue;
            foreach (Vector3 p in points)
            {
                minX = Math.Min(minX, p.X);
                minZ = Math.Min(minZ, p.Z);
                maxX = Math.Max(maxX, p.X);
                maxZ = Math.Max(maxZ, p.Z);
            }

            // margin of a brush around the logged area
            minX -= brushRadius;
            minZ -= brushRadius;
            maxX += brushRadius;
            maxZ += brushRadius;

            // keep the grid within bounds: coarser texels for big areas
            float extent = Math.Max(maxX - minX, maxZ - minZ);
            // For example, an extent of 8192 units at a texel size of 4 would need 2048 cells, so
            // the texel size becomes 8 and the side fits in 1024.
            if (extent / texelSize_ > MAX_GRID_SIZE)
                texelSize_ = extent / MAX_GRID_SIZE;

            // The extra cell keeps a point on the far edge inside the array, since there the cast
            // in Splat can reach exactly the ceiling value.
            int sizeX = (int)Math.Ceiling((maxX - minX) / texelSize_) + 1;
            int sizeZ = (int)Math.Ceiling((maxZ - minZ) / texelSize_) + 1;

            originX_ = minX;
            originZ_ = minZ;
            grid_ = new float[sizeX, sizeZ];
        }

        private void Splat(Vector3 position, float brushRadius, float brushStrength)
        {
            int sizeX = grid_.GetLength(0);
            int sizeZ = grid_.GetLength(1);
            if (sizeX == 0 || sizeZ == 0) return;

            // The radius is at least half a texel, so a zero or tiny brush still reaches a cell
            // whose centre lies that close to the point.
            float radius = Math.Max(brushRadius, 0.5f * texelSize_);
            int cx = (int)((position.X - originX_) / texelSize_);
            int cz = (int)((position.Z - originZ_) / texelSize_);
            // r is the brush reach in texels; the loops clamp the square from cx - r to cx + r to
            // the grid, and the distance test keeps only the disc.
            int r = (int)Math.Ceiling(radius / texelSize_);

            for (int x = Math.Max(0, cx - r); x <= Math.Min(sizeX - 1, cx + r); x++)
            {
                for (int z = Math.Max(0, cz - r); z <= Math.Min(sizeZ - 1, cz + r); z++)
                {
                    // Distances are measured to the texel centre, hence the + 0.5.
                    float dx = originX_ + (x + 0.5f) * texelSize_ - position.X;
                    float dz = originZ_ + (z + 0.5f) * texelSize_ - position.Z;
                    float dist = (float)Math.Sqrt(dx * dx + dz * dz);
                    if (dist > radius) continue;

                    // smooth fall-off from the brush centre to its rim
                    float falloff = 1.0f - dist / radius;
                    // With a radius of 4, a texel centre 2 units away has falloff 0.5 and receives
                    // 0.25 × brushStrength. The centre gets full strength and the rim gets 0.
                    grid_[x, z] += brushStrength * falloff * falloff;
                    maxValue_ = Math.Max(maxValue_, grid_[x, z]);
                }
            }
        }

        private void ApplyGrid(bool hasData)
        {
            int sizeX = grid_.GetLength(0);
            int sizeZ = grid_.GetLength(1);

            // The object is centred over the full span of the grid from its origin, at the layer's
            // height.
            geometricObject_.Position = new Vector3(originX_ + 0.5f * sizeX * texelSize_, height_, originZ_ + 0.5f * sizeZ * texelSize_);
            // Opacity is the raw peak clamped to 0..1, so a layer whose peak is 0.3 shows at 30 %
            // opacity, while the image itself is normalised to its peak.
            material_.Opacity = hasData ? Functions.Clamp(maxValue_, 0.0F, 1.0F) : 0.0F;
            // A new texture is built on every apply; when there is no data, the colour map is
            // cleared.
            material_.ColorMap = hasData ? new Texture(BuildImage(sizeX, sizeZ)) : null;

            UpdateMaterial();
        }

        /// <summary>
        /// The layer's picture: one pixel per grid cell, the scheme colour scaled by the cell's value over the largest.
        /// </summary>
        private System.Drawing.Bitmap BuildImage(int sizeX, int sizeZ)
        {
            Color3 color = GetSchemeColor(colorScheme_);
            // Normalising gives the hottest cell the full scheme colour; a peak of 0 gives scale
            // 0, and the image is black.
            float scale = (maxValue_ > 0.0f) ? 1.0f / maxValue_ : 0.0f;
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(sizeX, sizeZ);
            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    float value = grid_[x, z] * scale;
                    // Pixel x is grid X and pixel y is grid Z. Since the value and the colour stay
                    // within 0..1, the components stay within 0..255. A cell at half the peak in
                    // the EnemiesDies scheme gives (76, 127, 25).
                    image.SetPixel(x, z, System.Drawing.Color.FromArgb((int)(255 * color.R * value), (int)(255 * color.G * value), (int)(255 * color.B * value)));
                }
            }
            return image;
        }

        private void UpdateMaterial()
        {
            material_.EmissiveColor = GetSchemeColor(colorScheme_);
            // The layer is hidden when switched off, or when its opacity is at or below
            // GlobalConfig.MIN_OPACITY, such as after a render without data.
            geometricObject_.Visible = visible_ && material_.Opacity > GlobalConfig.MIN_OPACITY;
        }

        private static Color3 GetSchemeColor(ColorScheme scheme)
        {
            switch (scheme)
            {
                case ColorScheme.CpuPlayer1:
                    return new Color3(0.2f, 0.4f, 1.0f);
                case ColorScheme.CpuPlayer2:
                    return new Color3(0.2f, 1.0f, 1.0f);
                case ColorScheme.HumanPlayer1:
                    return new Color3(1.0f, 0.3f, 0.2f);
                case ColorScheme.HumanPlayer2:
                    return new Color3(1.0f, 0.9f, 0.2f);
                case ColorScheme.EnemiesDies:
                    return new Color3(0.6f, 1.0f, 0.2f);
                default:
                    return Color3.White;
            }
        }
    }
}
