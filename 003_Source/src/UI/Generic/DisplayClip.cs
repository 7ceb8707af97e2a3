/*
 * Each clip is a node in a tree of UI elements that binds by name to a layer of a layered geometry
 * and drives that layer's transform, opacity, visibility and optional clipping from animated float
 * values. A tree is built with CreateChild or AddChild, then RecursivelyAddToStage resolves layer
 * names, and RecursivelyInitAfterApply runs once to turn each layer's authored placement into
 * position values. Each frame, RecursivelyUpdate advances the values and raises dirty flags, then
 * RecursivelyUpdateTransforms recomputes the layers top-down. Children read the parent's cached
 * transform and opacity, so parents must always be processed first. Flags pass from parent to
 * child because they are cleared only in the transform pass.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Graphics;
using Engine.Math;
using Engine.Imaging;
using Consolation = System.Console;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;


namespace GartaLix.ObjectSystem.UI.Generic
{
	namespace Components
	{
		public class DisplayClip
		{
			/// <summary>
			/// Layers are made visible only when the calculated opacity is strictly above this
			/// threshold.
			/// </summary>
			public static readonly float MIN_OPACITY = GlobalConfig.MIN_OPACITY;
			public static readonly int GEOMETRY_LAYER_NAME_MAX_LENGTH = 31; 


			/// <summary>
			/// Chooses where the clip's anchor sits on its layer: RecalculateAligns offsets the
			/// layer by 0, half or all of its width (and height for VerticalAlign).
			/// </summary>
			public enum HorizontalAlign
			{
				Left	= 0x0,
				Center	= 0x1,
				Right	= 0x2
			}

			public enum VerticalAlign
			{
				Top		= 0x0,
				Middle	= 0x1,
				Bottom	= 0x2
			}


			#region HierarchyVariables

			/// <summary>
			/// Children are visited in this order by every recursive pass, always after their
			/// parent.
			/// </summary>
			private List<DisplayClip>		children_ = new List<DisplayClip>();

			#endregion HierarchyVariables
			#region GfxRelatedVariables

			private DisplayStage			stage_;
			private DisplayClip				parent_;
			private string					geometryLayerName_;
			/// <summary>
			/// When true, AddToStage clones the named layer instead of sharing it, so several clips
			/// can use one authored layer.
			/// </summary>
			private bool					createLayerCopy_;
			private GeometryLayer			geometryLayer_;

			/// <summary>
			/// Snapshot taken in InitAfterApply after alignment; UpdateClipping computes every
			/// clipped rectangle from it.
			/// </summary>
			private AxisAlignedRectangle	initialTextureBounds_ = AxisAlignedRectangle.Empty;
			private bool					initialRotateTexture_;
			private Vector2					initialPos_ = Vector2.Zero;
			private Vector2					initialSize_ = Vector2.Zero;

			// cached
			private AffineTransform			transformation_ = new AffineTransform();
			/// <summary>
			/// The layer's own authored opacity, read once at init and multiplied into every
			/// opacity recomputation.
			/// </summary>
			private float					oryginalOpacity_ = 1.0f;
			/// <summary>
			/// Final opacity including parents; children multiply by it, and the transform pass
			/// uses it to skip invisible subtrees.
			/// </summary>
			private float					calculatedOpacity_ = 1.0f;

			#endregion GfxRelatedVariables
			#region TransformVariables

			private	HorizontalAlign			horizontalAlign_ = HorizontalAlign.Center;
			private	VerticalAlign			verticalAlign_ = VerticalAlign.Middle;

			/// <summary>
			/// Animated values advanced in Update; the plain properties below read and write their
			/// current values.
			/// </summary>
			public	DynamicFloat			DynaPosX = new DynamicFloat();
			public	DynamicFloat			DynaPosY = new DynamicFloat();
			public	DynamicFloat			DynaRotation = new DynamicFloat();
			public	DynamicFloat			DynaScaleX = new DynamicFloat(1.0f);
			public	DynamicFloat			DynaScaleY = new DynamicFloat(1.0f);
			public	DynamicFloat			DynaOpacity = new DynamicFloat(1.0f);

			/// <summary>
			/// Values at the end of the previous Update, compared by exact inequality to detect a
			/// change.
			/// </summary>
			private float					prevPosX_;
			private float					prevPosY_;
			private float					prevRotation_;
			private float					prevScaleX_;
			private float					prevScaleY_;
			private float					prevOpacity_;

			public HorizontalAlign GetHorizontalAlign()
			{
				return horizontalAlign_;
			}
			/// <summary>
			/// The new alignment is applied immediately; before a layer is resolved
			/// RecalculateAligns only warns, but the value is kept and applied by InitAfterApply.
			/// </summary>
			public void SetHorizontalAlign(HorizontalAlign align)
			{
				horizontalAlign_ = align;
				RecalculateAligns();
			}

			public VerticalAlign GetVerticalAlign()
			{
				return verticalAlign_;
			}
			public void SetVerticalAlign(VerticalAlign align)
			{
				verticalAlign_ = align;
				RecalculateAligns();
			}

			public float PosX
			{
				get	{ return DynaPosX.GetValue(); }
				set	{ DynaPosX.SetValue(value); }
			}
			public float PosY
			{
				get	{ return DynaPosY.GetValue(); }
				set	{ DynaPosY.SetValue(value); }
			}
			public float Rotation
			{
				get	{ return DynaRotation.GetValue(); }
				set	{ DynaRotation.SetValue(value); }
			}
			public float ScaleX
			{
				get	{ return DynaScaleX.GetValue(); }
				set	{ DynaScaleX.SetValue(value); }
			}
			public float ScaleY
			{
				get	{ return DynaScaleY.GetValue(); }
				set	{ DynaScaleY.SetValue(value); }
			}
			public float Opacity
			{
				get	{ return DynaOpacity.GetValue(); }
				set	{ DynaOpacity.SetValue(value); }
			}

			#endregion TransformVariables
			#region OpacityPulsingVariables

			/// <summary>
			/// The pulser's Value multiplies the opacity; while it is enabled, opacity is
			/// recomputed every frame.
			/// </summary>
			private OpacityPulser			opacityPulser_ = new OpacityPulser();

			public float OpacityPulsingAmplitude
			{
				get		{ return opacityPulser_.Amplitude.GetValue(); }
				set		{ opacityPulser_.Amplitude.SetValue(value); }
			}
			public float OpacityPulsingFrequency
			{
				get		{ return opacityPulser_.Frequency; }
				set		{ opacityPulser_.Frequency = value; }
			}
			public float OpacityPulsingPhaseOffset
			{
				get		{ return opacityPulser_.PhaseOffset; }
				set		{ opacityPulser_.PhaseOffset = value; }
			}

			#endregion OpacityPulsingVariables
			#region ClippingVariables

			/// <summary>
			/// While false, the clipping values are neither advanced nor applied.
			/// </summary>
			private bool					enableClipping_;

			private float					prevClippingStartX_;
			private float					prevClippingStartY_;
			private float					prevClippingEndX_;
			private float					prevClippingEndY_;

			public float ClippingStartX
			{
				get	{ return DynaClippingStartX.GetValue(); }
				set	{ DynaClippingStartX.SetValue(value); }
			}
			public float ClippingStartY
			{
				get	{ return DynaClippingStartY.GetValue(); }
				set	{ DynaClippingStartY.SetValue(value); }
			}
			public float ClippingEndX
			{
				get	{ return DynaClippingEndX.GetValue(); }
				set	{ DynaClippingEndX.SetValue(value); }
			}
			public float ClippingEndY
			{
				get	{ return DynaClippingEndY.GetValue(); }
				set	{ DynaClippingEndY.SetValue(value); }
			}

			/// <summary>
			/// Fractions of the initial layer size, clamped to 0..1 in UpdateClipping; the defaults
			/// 0..1 show the whole layer.
			/// </summary>
			public DynamicFloat		DynaClippingStartX = new DynamicFloat();
			public DynamicFloat		DynaClippingStartY = new DynamicFloat();
			public DynamicFloat		DynaClippingEndX = new DynamicFloat(1.0f);
			public DynamicFloat		DynaClippingEndY = new DynamicFloat(1.0f);

			public bool EnableClipping
			{
				get				{ return enableClipping_; }
				set				{ enableClipping_ = value; }
			}

			#endregion ClippingVariables
			#region UpdateOptimization

			public bool				EnableOpacityPulsing
			{
				get				{ return opacityPulser_.Enabled; }
				set				{ opacityPulser_.Enabled = value; }
			}

			/// <summary>
			/// Both start true so the first transform pass computes everything.
			/// </summary>
			private bool			needsUpdateOpacity_ = true;
			private bool			needsUpdateTransforms_ = true;

			/// <summary>
			/// Subclasses can set this to false to keep transforms updated even while the clip is
			/// fully transparent.
			/// </summary>
			protected bool			useOpacityOptimisation_ = true;

			/// <summary>
			/// Each flag stops one recursive pass at this clip; the clip itself is still processed,
			/// only its descendants are skipped.
			/// </summary>
			private bool			disableChildrenUpdateInput_;
			private bool			disableChildrenUpdate_;
			private bool			disableChildrenUpdateTransforms_;

			public	bool			DisableChildrenUpdateInput
			{
				get					{ return disableChildrenUpdateInput_; }
				set					{ disableChildrenUpdateInput_ = value; }
			}
			public	bool			DisableChildrenUpdate
			{
				get					{ return disableChildrenUpdate_; }
				set					{ disableChildrenUpdate_ = value; }
			}
			public	bool			DisableChildrenUpdateTransforms
			{
				get					{ return disableChildrenUpdateTransforms_; }
				set					{ disableChildrenUpdateTransforms_ = value; }
			}

			#endregion UpdateOptimization
			#region InheritanceControl

			/// <summary>
			/// When true, the parent's calculated opacity multiplies this clip's opacity.
			/// </summary>
			private bool			inheritParentsOpacity_ = true;

			#endregion InheritanceControl

			//----------------------------------------
			#region Events and Init
			//----------------------------------------

			public DisplayClip(DisplayStage stage)
			{
				// The stage is handed to every child made by the Create methods.
				stage_ = stage;
			}

			/// <summary>
			/// The layer name is only recorded here; it is resolved later by RecursivelyAddToStage.
			/// A null or empty name gives a clip without graphics that still carries a transform
			/// for its children.
			/// </summary>
			public DisplayClip CreateChild(string geometryLayerName = null, bool createCopy = false)
			{
				DisplayClip clip = new DisplayClip(stage_);
				AddChild(clip);

				if ( !string.IsNullOrEmpty(geometryLayerName) ) {
					clip.BindGeometryLayer(geometryLayerName, createCopy);
				}

				return clip;
			}
			public TextClip CreateTextChild(string geometryLayerName, RenderableFont font, bool createCopy = false)
			{
				TextClip textClip = new TextClip(stage_, font);
				AddTextClip(geometryLayerName, createCopy, textClip);
				return textClip;
			}
			/// <summary>
			/// Unlike the other creators, the layer name goes to the constructor instead of being
			/// bound afterwards.
			/// </summary>
			public RichTextClip CreateRichTextChild(string geometryLayerName, RenderableFont font, bool createCopy)
			{
				RichTextClip richTextClip = new RichTextClip(stage_, font, geometryLayerName, createCopy);
				AddChild(richTextClip);
				return richTextClip;
			}
			private void AddTextClip(string geometryLayerName, bool createCopy, TextClip clip)
			{
				AddChild(clip);

				if ( !string.IsNullOrEmpty(geometryLayerName) ) {
					clip.BindGeometryLayer(geometryLayerName, createCopy);
				}
			}

			/// <summary>
			/// Reparents the child: it is detached from any old parent and appended last, so
			/// re-adding a child to its own parent moves it to the end of the order.
			/// </summary>
			public DisplayClip AddChild(DisplayClip child)
			{
				if ( child.parent_ != null ) {
					child.parent_.RemoveChild(child);
				}

				children_.Add(child);
				child.parent_ = this;
				return child;
			}

			/// <summary>
			/// An unknown child only logs a warning; the argument is returned in both cases. The
			/// child's layer is left in place.
			/// </summary>
			public DisplayClip RemoveChild(DisplayClip child)
			{
				if ( !ContainsChild(child) ) {
					Consolation.WriteLine("WARNING: DisplayClip.RemoveChild() child not found.");
					return child;
				}

				children_.Remove(child);
				child.parent_ = null;
				return child;
			}

			public bool ContainsChild(DisplayClip child)
			{
				return children_.Contains(child);
			}

			/// <summary>
			/// Has no effect once a layer is resolved, because AddToStage then returns early with a
			/// warning.
			/// </summary>
			public void BindGeometryLayer(string name, bool createCopy = false)
			{
				geometryLayerName_ = name;
				createLayerCopy_ = createCopy;
			}

			/// <summary>
			/// Pre-order walk, so a parent's layer is resolved before its children's.
			/// </summary>
			public void RecursivelyAddToStage(LayeredGeometry osdGeometry)
			{
				AddToStage(osdGeometry);

				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyAddToStage(osdGeometry);
				}
			}

			/// <summary>
			/// Looks the layer up by name; if the name is missing, the clip stays without a layer
			/// and all layer updates are skipped.
			/// </summary>
			private void AddToStage(LayeredGeometry osdGeometry)
			{
				if ( string.IsNullOrEmpty(geometryLayerName_) ) {
					return;
				}
				if ( geometryLayer_ != null ) {
					Consolation.WriteLine("WARNING: geometry layer already created.");
					return;
				}

				GeometryLayer collectedLayerOverload = osdGeometry.Layers.TryGetNamedItem(geometryLayerName_);
				if ( collectedLayerOverload == null ) {
					Consolation.WriteLine("WARNING: layer not found: stage: " + Stage.DebugName + ", layer: " + geometryLayerName_);
					return;
				}

				if ( createLayerCopy_ ) {
					geometryLayer_ = collectedLayerOverload.Clone() as GeometryLayer;

					// insert clone near original (in deeper part of render order)
					int index = osdGeometry.Layers.IndexOf(collectedLayerOverload);
					// Inserting at the original's index places the clone just before the original
					// in the layer list; each copying clip gets its own clone.
					osdGeometry.Layers.Insert(index, geometryLayer_);
				}
				else {
					geometryLayer_ = collectedLayerOverload;
				}
			}

			/// <summary>
			/// Parents must be initialised before children, because CalculateInitialOffset reads
			/// every ancestor's position, which the ancestor's own InitAfterApply has just set.
			/// </summary>
			public void RecursivelyInitAfterApply() // should be called only once after showing the stage
			{
				InitAfterApply();

				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyInitAfterApply();
				}
			}
			/// <summary>
			/// Example: a layer at X=200, width 100, centre-aligned, under a parent at 50. The
			/// offset is 150, alignment moves the layer to -50, and DynaPosX becomes 150-(-50)=200,
			/// so the accumulated 250 is the centre of the original span 200..300.
			/// </summary>
			private void InitAfterApply()
			{
				if ( geometryLayer_ != null ) {
					Vector2 offset = CalculateInitialOffset();
					DynaPosX.SetValue(offset.X);
					DynaPosY.SetValue(offset.Y);

					RecalculateAligns();

					initialTextureBounds_		= geometryLayer_.TextureBounds;
					initialRotateTexture_		= geometryLayer_.TextureRotated;
					initialPos_					= new Vector2(geometryLayer_.X, geometryLayer_.Y);
					initialSize_				= new Vector2(geometryLayer_.Width, geometryLayer_.Height);

					DynaPosX.SetValue(DynaPosX.GetValue() - geometryLayer_.X);
					DynaPosY.SetValue(DynaPosY.GetValue() - geometryLayer_.Y);

					oryginalOpacity_ = GrabOryginalOpacity();
				}

				// Runs for layerless clips too, so their children have a parent transform to
				// concatenate.
				UpdateTransforms();
			}
			
			/// <summary>
			/// Virtual so subclasses can ignore the authored opacity; TextClip returns 1.
			/// </summary>
			protected virtual float GrabOryginalOpacity()
			{
				return geometryLayer_.Opacity;
			}

			/// <summary>
			/// The casts truncate toward zero: a width of 101 gives (int)(-50.5) = -50.
			/// </summary>
			private void RecalculateAligns()
			{
				int x = 0;
				int y = 0;

				if ( geometryLayer_ == null ) {
					Consolation.WriteLine("WARNING: RecalculateAligns() - geometryLayer_ = null");
					return;
				}

				switch (horizontalAlign_)
				{
				case HorizontalAlign.Left:		x = 0;							break;
				case HorizontalAlign.Center:	x = (int)(-geometryLayer_.Width * 0.5f);	break;
				case HorizontalAlign.Right:		x = -geometryLayer_.Width;					break;
				}

				switch (verticalAlign_)
				{
				case VerticalAlign.Top:			y = 0;							break;
				case VerticalAlign.Middle:		y = (int)(-geometryLayer_.Height * 0.5f);	break;
				case VerticalAlign.Bottom:		y = -geometryLayer_.Height;					break;
				}

				geometryLayer_.SetLocation(x, y);
			}

			/// <summary>
			/// Subtracts the positions of all ancestors up to the root, not just the parent, giving
			/// the layer position in the parent's local space.
			/// </summary>
			private Vector2 CalculateInitialOffset()
			{
				if ( geometryLayer_ == null ) {
					return Vector2.Zero;
				}

				Vector2 offset = new Vector2(geometryLayer_.X, geometryLayer_.Y);

				for ( DisplayClip parent = parent_; parent != null; parent = parent.parent_ ) {
					offset.X -= parent.DynaPosX.GetValue();
					offset.Y -= parent.DynaPosY.GetValue();
				}

				return offset;
			}

			#endregion Events and Init
			//----------------------------------------
			#region Update
			//----------------------------------------

			public void RecursivelyUpdateInput(UpdateInputUiEventArgs e)
			{
				UpdateInput(e);

				// The clip itself has already handled the input; only its descendants are skipped.
				if ( disableChildrenUpdateInput_ ) {
					return;
				}

				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyUpdateInput(e);
				}
			}
			/// <summary>
			/// Empty hook for subclasses; called before the children are visited.
			/// </summary>
			protected virtual void UpdateInput(UpdateInputUiEventArgs e)
			{
			}

			/// <summary>
			/// Pre-order, so each parent's dirty flags for this frame are set before its children
			/// read them.
			/// </summary>
			public void RecursivelyUpdate(UpdateEventArgs uee)
			{
				Update(uee);

				if ( disableChildrenUpdate_ ) {
					return;
				}

				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyUpdate(uee);
				}
			}
			protected virtual void Update(UpdateEventArgs uee)
			{
				float step = uee.TimeStep;

				// dynamic values
				DynaPosX.Update(step);
				DynaPosY.Update(step);
				DynaRotation.Update(step);
				DynaScaleX.Update(step);
				DynaScaleY.Update(step);
				DynaOpacity.Update(step);

				// update required?
					// opacity
				if ( parent_ != null && parent_.needsUpdateOpacity_ ) {
					// A parent's pending opacity change must also change every descendant, since
					// their opacity includes the parent's.
					needsUpdateOpacity_ = true;
				}
				if ( !needsUpdateOpacity_ ) {
					// With pulsing enabled, opacity is recomputed every frame even if DynaOpacity
					// is unchanged.
					needsUpdateOpacity_ = opacityPulser_.Enabled || prevOpacity_ != DynaOpacity.GetValue();
				}

					// transforms
				if ( parent_ != null && parent_.needsUpdateTransforms_ ) {
					needsUpdateTransforms_ = true;
				}
				if ( !needsUpdateTransforms_ ) {
					// A transform change is detected by comparing each current value with the one
					// stored at the end of the previous frame.
					needsUpdateTransforms_ = needsUpdateTransforms_ ||
						prevPosX_		!= DynaPosX.GetValue() ||
						prevPosY_		!= DynaPosY.GetValue() ||
						prevRotation_	!= DynaRotation.GetValue() ||
						prevScaleX_		!= DynaScaleX.GetValue() ||
						prevScaleY_		!= DynaScaleY.GetValue();
				}

					// clipping
				if ( enableClipping_ ) {
					DynaClippingStartX.Update(step);
					DynaClippingStartY.Update(step);
					DynaClippingEndX.Update(step);
					DynaClippingEndY.Update(step);

					// Clipping changes reuse the transform flag because UpdateClipping is called
					// from UpdateTransforms.
					if ( !needsUpdateTransforms_ ) {
						needsUpdateTransforms_ = needsUpdateTransforms_ ||
							prevClippingStartX_		!= DynaClippingStartX.GetValue() ||
							prevClippingStartY_		!= DynaClippingStartY.GetValue() ||
							prevClippingEndX_		!= DynaClippingEndX.GetValue() ||
							prevClippingEndY_		!= DynaClippingEndY.GetValue();
					}
				}

				// also update opacity pulsing
				opacityPulser_.Update(uee);

				// update prevs!
				prevPosX_		= DynaPosX.GetValue();
				// Stored after the checks, so the next frame compares against this frame's values.
				prevPosY_		= DynaPosY.GetValue();
				prevRotation_	= DynaRotation.GetValue();
				prevScaleX_		= DynaScaleX.GetValue();
				prevScaleY_		= DynaScaleY.GetValue();
				prevOpacity_	= DynaOpacity.GetValue();

				// Clipping values are stored only while clipping is on; after re-enabling, the
				// first comparison is against the values from when it was last active.
				if ( enableClipping_ ) {
					prevClippingStartX_	= DynaClippingStartX.GetValue();
					prevClippingStartY_	= DynaClippingStartY.GetValue();
					prevClippingEndX_	= DynaClippingEndX.GetValue();
					prevClippingEndY_	= DynaClippingEndY.GetValue();
				}
			}

			// for rendering optimization
			public void RecursivelyUpdateTransforms()
			{
				// opacity optimisation breaks
				//		1. if non-empty geometry update might be required once after it went below threshold
				//		2. if any children update required to prevent it from diverging from object
				if ( useOpacityOptimisation_ && !needsUpdateOpacity_ && calculatedOpacity_ <= 0.0f ) {
					// A fully transparent clip with no opacity change skips its whole subtree;
					// descendants keep their pending flags until this clip is processed again.
					return;
				}

				// update required?
				if ( needsUpdateOpacity_ ) {
					// Opacity is computed first so the visibility check below uses this frame's
					// value.
					UpdateOpacity();
				}

				if ( needsUpdateTransforms_ || needsUpdateOpacity_ ) {
					// opacity check
					if ( useOpacityOptimisation_ ) {
						// The transforms of an invisible clip are not computed, but its flags are
						// still cleared below.
						if ( calculatedOpacity_ > 0 ) {
							UpdateTransforms();
						}
					}
					else {
						UpdateTransforms();
					}
				}

				// reset update flags
				needsUpdateOpacity_ = false;
				// Children already copied these flags during RecursivelyUpdate, so clearing them
				// before recursing is enough.
				needsUpdateTransforms_ = false;

				if ( disableChildrenUpdateTransforms_ ) {
					return;
				}

				// update children
				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyUpdateTransforms();
				}
			}

			/// <summary>
			/// Builds the local transform from scale, rotation and translation and concatenates the
			/// parent's cached transformation_, which the pre-order pass has already refreshed. The
			/// stage aspect ratio scale is applied to the transform given to the layer.
			/// </summary>
			private void UpdateTransforms()
			{
				// aspect ratio correction
				Vector2 corr = stage_.AspectRatio;
				
				// rotation matrix
				Matrix3 rotation = Matrix3.Rotation(Axis.Z, DynaRotation.GetValue());

				// scale matrix
				Matrix3 scaling = Matrix3.Scaling(new Vector3(DynaScaleX.GetValue(), DynaScaleY.GetValue(), 1.0f));

				// translation vector
				Vector3 translation = new Vector3(DynaPosX.GetValue(), DynaPosY.GetValue(), 0.0f);

				// cache used transformation
				transformation_ = new AffineTransform(scaling * rotation, translation);

				// nested transformation
				if ( parent_ != null ) {
					// transformation -> parentTransformation -> thisTransformation
					transformation_.Concat(parent_.transformation_);
				}

				// cache used parent+this+correction transformation
				AffineTransform finalTransformation = transformation_;
				finalTransformation.Scale(new Vector3(corr.X, corr.Y, 0.0f));

				// update geometry
				if ( geometryLayer_ != null ) {
					// gfx transform
					geometryLayer_.Transformation = finalTransformation;

					// clipping controll
					if ( enableClipping_ ) {
						// Clipping is reapplied with every transform update while enabled, and
						// only on clips with a layer.
						UpdateClipping(new Vector2(DynaClippingStartX.GetValue(), DynaClippingStartY.GetValue()),
								new Vector2(DynaClippingEndX.GetValue(), DynaClippingEndY.GetValue()));
					}
				}
			}

			/// <summary>
			/// Example: authored 0.8, pulser 1, DynaOpacity 0.5 and parent 0.5 give 0.8*1*0.5*0.5 =
			/// 0.2; the layer is visible if 0.2 exceeds MIN_OPACITY.
			/// </summary>
			private void UpdateOpacity()
			{
				// this opacity = this oryginal * this pulser * this dyna
				calculatedOpacity_ = oryginalOpacity_ * opacityPulser_.Value * DynaOpacity.GetValue();

				// nested opacity
				if ( parent_ != null && inheritParentsOpacity_ ) {
					// clipOpacity -> this -> parent
					calculatedOpacity_ *= parent_.calculatedOpacity_;
				}

				// update geometry opacity
				if ( geometryLayer_ != null ) {
					// calculatedOpacity_ is still stored before this return, so subclasses that
					// hide their layer, such as TextClip, can draw with it.
					if ( GeometryAlwaysHidden ) {
						geometryLayer_.Visible = false;
						return;
					}

					geometryLayer_.Opacity = calculatedOpacity_;
					geometryLayer_.Visible = (calculatedOpacity_ > MIN_OPACITY);
				}
			}
			protected virtual bool GeometryAlwaysHidden
			{
				get	{return false;}
			}

			/// <summary>
			/// Pre-order hook pass, parent before children.
			/// </summary>
			internal void RecursivelyOnCreationCompleted()
			{
				OnCreationCompleted();

				// update all children's too
				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyOnCreationCompleted();
				}
			}
			protected virtual void OnCreationCompleted()
			{
			}

			/// <summary>
			/// A recursionLimit of 0 means no limit. Starting at level 0 with limit 1 logs the root
			/// and its direct children, for example "-[1] GFX: name [x,y]".
			/// </summary>
			public void RecursivelyLogStructure(int recursionLevel, int recursionLimit)
			{
				// recursion level + layer name
				string buffer = "";
				for ( int i = 0; i < recursionLevel; ++i )
					buffer += "-";
				buffer += "[" + recursionLevel + "] ";

				if ( geometryLayer_ == null ) {
					buffer += "EMPTY";
				}
				else {
					buffer += "GFX: " + geometryLayer_.Name;
				}

				// used position
				buffer += " [" + DynaPosX.GetValue() + "," + DynaPosY.GetValue() + "]";

				Consolation.WriteLine(buffer);

				// limit check
				if ( recursionLimit != 0 && recursionLevel >= recursionLimit ) {
					return;
				}

				// update all children's too
				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyLogStructure(recursionLevel + 1, recursionLimit);
				}
			}

			/// <summary>
			/// The alignment setters first realign this clip's layer; when both clips have layers,
			/// its location is then overwritten with the grip's.
			/// </summary>
			public void SnapToGrip(DisplayClip grip)
			{
				SetHorizontalAlign(grip.GetHorizontalAlign());
				SetVerticalAlign(grip.GetVerticalAlign());
				PosX = grip.PosX;
				PosY = grip.PosY;

				if ( geometryLayer_ != null && grip.geometryLayer_ != null ) {
					geometryLayer_.SetLocation(grip.geometryLayer_.X, grip.geometryLayer_.Y);
				}
			}

			/// <summary>
			/// Takes the layer out of its owner's list and forgets it; the bound name is kept, so a
			/// later AddToStage pass would look it up again.
			/// </summary>
			public void RemoveGfx()
			{
				if ( geometryLayer_ == null ) {
					return;
				}

				geometryLayer_.Owner.Layers.Remove(geometryLayer_);
				geometryLayer_ = null;
			}

			/// <summary>
			/// Pre-order, so a parent's text is drawn before its children's.
			/// </summary>
			internal void RecursivelyPaintTexts()
			{
				// draw text
				PaintText();

				// update all children's too
				foreach ( DisplayClip child in children_ ) {
					child.RecursivelyPaintTexts();
				}
			}

			/// <summary>
			/// Empty hook; TextClip overrides it to draw its string.
			/// </summary>
			protected virtual void PaintText()
			{
			}

			#endregion Update
			//----------------------------------------
			#region Clipping
			//----------------------------------------

			public void UpdateClipping(Vector2 startCoords, Vector2 endCoords)
			{
				// Needs a resolved layer and the snapshot from InitAfterApply. Coordinates outside
				// 0..1 are clamped.
				startCoords	= new Vector2(Functions.Clamp(startCoords.X, 0.0f, 1.0f), Functions.Clamp(startCoords.Y, 0.0f, 1.0f));
				endCoords	= new Vector2(Functions.Clamp(endCoords.X, 0.0f, 1.0f), Functions.Clamp(endCoords.Y, 0.0f, 1.0f));

				// clipped rect measurements
				int rx = (int)initialPos_.X + (int)(startCoords.X * initialSize_.X);
				int ry = (int)initialPos_.Y + (int)(startCoords.Y * initialSize_.Y);
				// Example: initial position (-50,-20), size (100,40), start (0.25,0) and end
				// (0.75,1) give rx=-25, ry=-20, rw=50, rh=40.
				int rw = (int)((endCoords.X - startCoords.X) * initialSize_.X);
				int rh = (int)((endCoords.Y - startCoords.Y) * initialSize_.Y);

				// apply new geom bounds
				geometryLayer_.SetBounds(rx, ry, rw, rh);

				// get oryginal texture size
				Vector2 textureSize = initialTextureBounds_.Dimensions;
						
				// get clipped uvs
				Vector2 uvstart = startCoords;
				Vector2 uvend	= endCoords;
				// For a rotated texture the axes are swapped and one is flipped: start (0.25,0)
				// and end (0.75,1) become uvstart (0,0.25) and uvend (1,0.75).
				if ( initialRotateTexture_ ) {
					uvstart	= new Vector2(1.0f - endCoords.Y, startCoords.X);
					uvend	= new Vector2(1.0f - startCoords.Y, endCoords.X);
				}

				// apply new texture bounds
				float tx, ty, tz, tw;
				AxisAlignedRectangle newTextureBounds;
					// Each uv fraction is mapped into the initial texture rectangle as minimum +
					// size * fraction.
					tx = initialTextureBounds_.Minimum.X + textureSize.X * uvstart.X;
					ty = initialTextureBounds_.Minimum.Y + textureSize.Y * uvstart.Y;
					tz = initialTextureBounds_.Minimum.X + textureSize.X * uvend.X;
					tw = initialTextureBounds_.Minimum.Y + textureSize.Y * uvend.Y;
					newTextureBounds = new AxisAlignedRectangle(new Vector2(tx, ty), new Vector2(tz, tw));
				geometryLayer_.SetTextureBounds(newTextureBounds, initialRotateTexture_);
			}

			#endregion Clipping

			//----------------------------------------

			/// <summary>Sets up pulsing opacity effect. For now the easiest way to make layer pretty.</summary>
			public void SetOpacityPulsing(float amplitude, float frequency, float phaseOffset)
			{
				// Enabling pulsing also forces opacity to be recomputed every frame in Update.
				EnableOpacityPulsing = true;
				OpacityPulsingAmplitude = amplitude;
				OpacityPulsingFrequency = frequency;
				OpacityPulsingPhaseOffset = phaseOffset;
			}
			
			/// <summary>
			/// The transform stored by the last UpdateTransforms; TextClip reads its origin as the
			/// draw position.
			/// </summary>
			protected	AffineTransform	Transformation
			{
				get { return transformation_; }
			}
			public	GeometryLayer	GeomLayer
			{
				get	{ return geometryLayer_; }
			}
			public	AxisAlignedRectangle	InitialTextureBounds
			{
				get	{ return initialTextureBounds_; }
			}

			/// <summary>
			/// The value from the last UpdateOpacity, including the authored opacity, pulsing and
			/// inherited parent opacity.
			/// </summary>
			public	float			CalculatedOpacity
			{
				get	{ return calculatedOpacity_; }
			}

			protected	DisplayStage		Stage
			{
				get	{ return stage_; }
			}
			public	DisplayClip	Parent
			{
				get { return parent_; }
			}

			/// <summary>
			/// The bound layer name, or null if no name was ever bound.
			/// </summary>
			public string GetDebugName()
			{
				return geometryLayerName_;
			}
		}
	}
}
