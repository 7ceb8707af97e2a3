/*
 * A text clip that lays out text in its own way and can show icons in place of marker strings such
 * as "{k0}". Setting Text, or finishing creation, rebuilds a TextGroup. The text is trimmed and
 * split on line breaks into paragraphs. Each paragraph is split on spaces and on each registered
 * marker into words. Words are wrapped to the reference width and stacked into lines. Each marker
 * owns a pool of child clips, made by AddSymbol then CreateSymbols. After a rebuild, these clips
 * are placed over the marker words, and unused clips are hidden. PaintText draws only the plain
 * words.
 */
using System;
using System.Collections.Generic;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Generic.Components
{
	public class RichTextClip : TextClip
	{
		public enum TrimType
		{
			None,
			RemoveLastEol,
			TrimEnd
		}
		private RichTextClip.TextGroup textGroup_ = null;
		/// <summary>
		/// RemoveLastEol drops a single trailing '\n'. TrimEnd drops every trailing '\n' and '\r'.
		/// </summary>
		private RichTextClip.TrimType trim_ = RichTextClip.TrimType.RemoveLastEol;
		/// <summary>
		/// Symbol groups are keyed by marker text. A marker added after the text is set is
		/// recognized only at the next rebuild.
		/// </summary>
		private Dictionary<string, RichTextClip.GfxSymbolGroup> symbols_ = new Dictionary<string, RichTextClip.GfxSymbolGroup>();
		private Vector2 symbolsCustomOffset_ = Vector2.Zero;
		
		public RichTextClip.TrimType Trim
		{
			get
			{
				return this.trim_;
			}
			set
			{
				this.trim_ = value;
			}
		}
		public Vector2 SymbolsCustomOffset
		{
			get
			{
				return this.symbolsCustomOffset_;
			}
			set
			{
				this.symbolsCustomOffset_ = value;
			}
		}
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				string text = base.Text;
				base.Text = value;
				// Assigning the same string again skips the rebuild.
				if (value != text)
				{
					this.RebuildWordsList(value);
				}
			}
		}
		public RichTextClip(DisplayStage stage, RenderableFont font, string geometryLayerName, bool createCopy) : base(stage, font)
		{
			base.BindGeometryLayer(geometryLayerName, createCopy);
			this.font_ = font;
		}
		/// <summary>
		/// A duplicate marker only logs a warning, and the first group is kept.
		/// </summary>
		public void AddSymbol(string marker, string symbolLayerName, int maxCount)
		{
			if (this.symbols_.ContainsKey(marker))
			{
				Console.WriteLine("WARNING: Symbols already contains key: " + marker.ToString());
				return;
			}
			this.symbols_[marker] = new RichTextClip.GfxSymbolGroup(this, marker, symbolLayerName, maxCount);
		}
		/// <summary>
		/// Each call adds maxCount new child clips to every group's pool.
		/// </summary>
		public void CreateSymbols()
		{
			foreach (KeyValuePair<string, RichTextClip.GfxSymbolGroup> symbol in this.symbols_)
			{
				symbol.Value.CreateSymbols();
			}
		}
		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();
			this.RebuildWordsList(this.Text);
		}
		private void RebuildWordsList(string text)
		{
			GeometryLayer geomLayer = base.GeomLayer;
			// With empty text, every pool is reset and then hidden, which hides all icons. No
			// layout is rebuilt.
			if (string.IsNullOrEmpty(text))
			{
				foreach (KeyValuePair<string, RichTextClip.GfxSymbolGroup> symbol in this.symbols_)
				{
					symbol.Value.ResetFreeIndex();
					symbol.Value.UpdateVisibility();
				}
				return;
			}
			if (this.trim_ == RichTextClip.TrimType.RemoveLastEol)
			{
				// text is non-empty here, so the last index is valid.
				char c = text[text.Length - 1];
				if (c == '\n')
				{
					text = text.Remove(text.Length - 1, 1);
				}
			}
			else if (this.trim_ == RichTextClip.TrimType.TrimEnd)
			{
				text = text.TrimEnd(RichTextClip.EolCharacters);
			}
			this.textGroup_ = new RichTextClip.TextGroup();
			// Without a geometry layer, words wrap at 2000 units and the height is 0.
			Vector2 referenceSize = RichTextClip.ReferenceSizeNoLayer;
			if (geomLayer != null)
			{
				referenceSize = new Vector2(geomLayer.Width, geomLayer.Height);
			}
			this.textGroup_.Rebuild(text, this.font_, this.symbols_, referenceSize);
			Vector2 symbolsCustomOffset = this.symbolsCustomOffset_;
			// Symbol positions are shifted by half the reference size. For example, a 400x100
			// layer with no custom offset gives a base of (-200, -50).
			symbolsCustomOffset -= 0.5f * referenceSize;
			this.textGroup_.RepositionSymbols(this.symbols_, symbolsCustomOffset, base.TextAlignment);
		}
		protected override void PaintText()
		{
			if (string.IsNullOrEmpty(this.text_))
			{
				return;
			}
			if (base.CalculatedOpacity <= DisplayClip.MIN_OPACITY)
			{
				return;
			}
			Vector2 textPos = Vector2.Zero;
			AffineTransform transformation = base.Transformation;
			Vector3 origin = transformation.Origin;
			// Text is drawn from the clip's origin plus the layer's X and Y. Without a layer, it
			// is moved 1000 units to the left instead.
			textPos = new Vector2(origin.X, base.Transformation.Origin.Y);
			GeometryLayer geomLayer = base.GeomLayer;
			if (geomLayer != null)
			{
				textPos.X += geomLayer.X;
				textPos.Y += geomLayer.Y;
			}
			else
			{
				textPos -= 0.5f * RichTextClip.ReferenceSizeNoLayer;
			}
			this.textGroup_.PaintText(this.font_, textPos, this.TextColor, base.CalculatedOpacity, base.TextAlignment);
		}
		/// <summary>
		/// This registers 20 control-icon markers, each with iconsPerSymbol clips, and then creates
		/// the clips. A marker that appears more times than that in one text logs "not enough
		/// symbols" for the extra copies.
		/// </summary>
		internal void InitAllControlsSymbols(int iconsPerSymbol)
		{
			this.AddSymbol("{k0}", "controls_key_wsad", iconsPerSymbol);
			this.AddSymbol("{k1}", "controls_key_e", iconsPerSymbol);
			this.AddSymbol("{k2}", "controls_key_q", iconsPerSymbol);
			this.AddSymbol("{k3}", "controls_key_tab", iconsPerSymbol);
			this.AddSymbol("{k4}", "controls_key_space", iconsPerSymbol);
			this.AddSymbol("{m0}", "controls_mouse", iconsPerSymbol);
			this.AddSymbol("{m1}", "controls_mouse_rb", iconsPerSymbol);
			this.AddSymbol("{m2}", "controls_mouse_lb", iconsPerSymbol);
			this.AddSymbol("{m3}", "controls_mouse_scroll", iconsPerSymbol);
			this.AddSymbol("{p0}", "controls_pad_a", iconsPerSymbol);
			this.AddSymbol("{p1}", "controls_pad_b", iconsPerSymbol);
			this.AddSymbol("{p2}", "controls_pad_x", iconsPerSymbol);
			this.AddSymbol("{p3}", "controls_pad_y", iconsPerSymbol);
			this.AddSymbol("{p4}", "controls_pad_rb", iconsPerSymbol);
			this.AddSymbol("{p5}", "controls_pad_lb", iconsPerSymbol);
			this.AddSymbol("{p6}", "controls_pad_rt", iconsPerSymbol);
			this.AddSymbol("{p7}", "controls_pad_lt", iconsPerSymbol);
			this.AddSymbol("{p8}", "controls_pad_ls", iconsPerSymbol);
			this.AddSymbol("{p9}", "controls_pad_rs", iconsPerSymbol);
			this.AddSymbol("{p11}", "controls_pad_start", iconsPerSymbol);
			this.CreateSymbols();
		}
		
		private static readonly Vector2 ReferenceSizeNoLayer = new Vector2(2000f, 0f);
		private static readonly char[] EolCharacters = new char[]
		{
			'\n',
			'\r'
		};
		
		public class TextWord
		{
			private string text_;
			private bool isSymbol_ = false;
			public Vector2 Pos
			{
				get
				{
					return this.pos_;
				}
			}
			public Vector2 Size
			{
				get
				{
					return this.size_;
				}
			}
			public string Text
			{
				get
				{
					return this.text_;
				}
			}
			private Vector2 pos_ = Vector2.Zero;
			private Vector2 size_ = Vector2.Zero;
			
			public TextWord()
			{
			}
			public override string ToString()
			{
				return this.text_;
			}
			
			/// <summary>
			/// Adds a leading space only when the line already has a word and neither this word nor
			/// the previous one is a symbol, so icons sit flush against their neighbours. The word
			/// is placed right after the previous word. If it would pass lineSizeX, the space is
			/// removed and the word moves to X 0, and true tells the paragraph to start a new line.
			/// For example, with a width of 100, the previous word at 0 with width 60 and " next"
			/// 50 wide, 110 &gt; 100, so the word wraps. A single word wider than the line stays on
			/// its line and overflows.
			/// </summary>
			internal bool Rebuild(string text, RenderableFont font, Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, bool isAnyWordInLine, RichTextClip.TextWord prevWord, float lineSizeX)
			{
				this.isSymbol_ = this.CheckIfTextIsSymbol(symbols, text);
				this.text_ = text;
				if (isAnyWordInLine && !this.isSymbol_ && !prevWord.isSymbol_)
				{
					this.text_ = " " + text;
				}
				this.RecalculateWordSize(font, symbols);
				if (prevWord == null)
				{
					this.pos_ = Vector2.Zero;
					// The first word of each paragraph has no previous word, so it starts at zero
					// and never wraps.
					return false;
				}
				this.pos_.X = prevWord.pos_.X + prevWord.size_.X;
				// Y is copied or reset to 0, so word positions are always relative to their line.
				// The vertical step between lines comes from the paragraph.
				this.pos_.Y = prevWord.pos_.Y;
				if (this.pos_.X + this.size_.X > lineSizeX)
				{
					this.text_ = text;
					this.RecalculateWordSize(font, symbols);
					this.pos_ = Vector2.Zero;
					return true;
				}
				return false;
			}
			private void RecalculateWordSize(RenderableFont font, Dictionary<string, RichTextClip.GfxSymbolGroup> symbols)
			{
				if (this.isSymbol_)
				{
					// A symbol takes its width from its group's first clip and the height of a
					// space in the font.
					RichTextClip.GfxSymbolGroup gfxSymbolGroup = symbols[this.text_];
					this.size_.X = gfxSymbolGroup.GetWidth();
					this.size_.Y = font.GetTextHeight(" ");
					return;
				}
				this.size_.X = font.GetTextWidth(this.text_);
				this.size_.Y = font.GetTextHeight(this.text_);
			}
			private bool CheckIfTextIsSymbol(Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, string text)
			{
				return symbols.ContainsKey(text);
			}
			/// <summary>
			/// Symbol words draw nothing here, because their clips are placed by RepositionSymbols.
			/// </summary>
			internal void PaintText(RenderableFont font, Vector2 basePos, Color3 color, float opacity)
			{
				if (this.isSymbol_)
				{
					return;
				}
				font.Type(this.Text, basePos.X + this.Pos.X, basePos.Y + this.Pos.Y, this.Size.X, this.Size.Y, TextAlignment.Left | TextAlignment.Top, color, opacity);
			}
			/// <summary>
			/// Each symbol occurrence takes the next unused clip from its group. The clip is
			/// centred on the word: basePos + Pos + Size/2.
			/// </summary>
			internal void RepositionSymbols(Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 basePos)
			{
				if (!this.isSymbol_)
				{
					return;
				}
				if (!symbols.ContainsKey(this.Text))
				{
					return;
				}
				RichTextClip.GfxSymbolGroup gfxSymbolGroup = symbols[this.Text];
				DisplayClip nextSymbolForUse = gfxSymbolGroup.GetNextSymbolForUse();
				if (nextSymbolForUse == null)
				{
					Console.WriteLine("WARNING: not enough symbols.");
					return;
				}
				nextSymbolForUse.PosX = basePos.X;
				nextSymbolForUse.PosY = basePos.Y;
				nextSymbolForUse.PosX += this.Pos.X;
				nextSymbolForUse.PosY += this.Pos.Y;
				nextSymbolForUse.PosX += 0.5f * this.Size.X;
				nextSymbolForUse.PosY += 0.5f * this.Size.Y;
			}
		}
		public class TextLine
		{
			public List<RichTextClip.TextWord> Words
			{
				get
				{
					return this.words_;
				}
			}
			public Vector2 Size
			{
				get
				{
					return this.size_;
				}
			}
			private List<RichTextClip.TextWord> words_ = new List<RichTextClip.TextWord>();
			private Vector2 size_ = Vector2.Zero;
			
			public TextLine()
			{
			}
			public override string ToString()
			{
				string text = "";
				foreach (RichTextClip.TextWord word in this.words_)
				{
					text += word.ToString();
				}
				return text;
			}
			internal void PaintText(RenderableFont font, Vector2 basePos, Color3 color, float opacity)
			{
				foreach (RichTextClip.TextWord word in this.words_)
				{
					word.PaintText(font, basePos, color, opacity);
				}
			}
			internal void AddWord(RichTextClip.TextWord word)
			{
				this.words_.Add(word);
			}
			/// <summary>
			/// The line width is the sum of its word widths. The line height is the tallest word,
			/// but never less than the height of a space, so a line of empty words still has
			/// height.
			/// </summary>
			internal void Recalculate(RenderableFont font)
			{
				this.size_ = Vector2.Zero;
				this.size_.Y = font.GetTextHeight(" ");
				foreach (RichTextClip.TextWord word in this.words_)
				{
					this.size_.X = this.size_.X + word.Size.X;
					if (this.size_.Y < word.Size.Y)
					{
						this.size_.Y = word.Size.Y;
					}
				}
			}
			internal bool IsAnyWordInLine()
			{
				return this.words_.Count > 0;
			}
			internal void RepositionSymbols(Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 basePos)
			{
				foreach (RichTextClip.TextWord word in this.words_)
				{
					word.RepositionSymbols(symbols, basePos);
				}
			}
		}
		public class TextParagraph
		{
			public List<RichTextClip.TextLine> Lines
			{
				get
				{
					return this.lines_;
				}
			}
			public Vector2 Size
			{
				get
				{
					return this.size_;
				}
			}
			private List<RichTextClip.TextLine> lines_ = new List<RichTextClip.TextLine>();
			private Vector2 size_ = Vector2.Zero;
			
			public TextParagraph()
			{
			}
			public override string ToString()
			{
				string text = "";
				foreach (RichTextClip.TextLine line in this.lines_)
				{
					text += line.ToString();
				}
				return text;
			}
			internal void Rebuild(string text, RenderableFont font, Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 refSize, RichTextClip.TextParagraph prevParagraph)
			{
				this.lines_ = new List<RichTextClip.TextLine>();
				char[] separator = new char[]
				{
					' '
				};
				// The text is split on spaces, then on each marker. For example, "press{k1}now"
				// becomes "press", "{k1}" and "now". Empty pieces, from double spaces or a marker
				// at an edge, are kept as words.
				string[] wordTexts = text.Split(separator);
				foreach (KeyValuePair<string, RichTextClip.GfxSymbolGroup> symbol in symbols)
				{
					wordTexts = RichTextClip.TextParagraph.SplitArrayByMarkerId(wordTexts, symbol.Value.TextMarker);
				}
				RichTextClip.TextWord prevWord = null;
				int wordCount = wordTexts.Length;
				if (wordCount == 0)
				{
					return;
				}
				RichTextClip.TextLine textLine = new RichTextClip.TextLine();
				// Words are added in order. When Rebuild reports a wrap, the finished line is
				// measured and stored before the word opens a new line.
				for (int i = 0; i < wordCount; i++)
				{
					string wordText = wordTexts[i];
					bool isAnyWordInLine = textLine.IsAnyWordInLine();
					RichTextClip.TextWord word = new RichTextClip.TextWord();
					bool startsNewLine = word.Rebuild(wordText, font, symbols, isAnyWordInLine, prevWord, refSize.X);
					if (startsNewLine)
					{
						textLine.Recalculate(font);
						this.lines_.Add(textLine);
						textLine = new RichTextClip.TextLine();
					}
					textLine.AddWord(word);
					prevWord = word;
				}
				// The last open line is always measured and stored here, after the loop.
				textLine.Recalculate(font);
				this.lines_.Add(textLine);
				this.Recalculate();
			}
			/// <summary>
			/// Splits every entry on markerId and puts the marker back between each pair of parts.
			/// For example, "{k1}x" gives "", "{k1}" and "x".
			/// </summary>
			private static string[] SplitArrayByMarkerId(string[] textsToSplit, string markerId)
			{
				List<string> pieces = new List<string>();
				string[] separator = new string[]
				{
					markerId
				};
				for (int i = 0; i < textsToSplit.Length; i++)
				{
					string textToSplit = textsToSplit[i];
					string[] parts = textToSplit.Split(separator, StringSplitOptions.None);
					int partCount = parts.Length;
					for (int j = 0; j < partCount; j++)
					{
						pieces.Add(parts[j]);
						if (j != partCount - 1)
						{
							pieces.Add(markerId);
						}
					}
				}
				return pieces.ToArray();
			}
			/// <summary>
			/// The paragraph width is its widest line, and the height is the sum of its line
			/// heights.
			/// </summary>
			private void Recalculate()
			{
				this.size_ = Vector2.Zero;
				foreach (RichTextClip.TextLine line in this.lines_)
				{
					if (this.size_.X < line.Size.X)
					{
						this.size_.X = line.Size.X;
					}
					this.size_.Y += line.Size.Y;
				}
			}
			/// <summary>
			/// Returns basePos moved below this paragraph, so the next paragraph continues beneath
			/// it.
			/// </summary>
			internal Vector2 PaintText(RenderableFont font, Vector2 basePos, Color3 color, float opacity)
			{
				foreach (RichTextClip.TextLine line in this.lines_)
				{
					line.PaintText(font, basePos, color, opacity);
					basePos.Y += line.Size.Y;
				}
				return basePos;
			}
			internal Vector2 RepositionSymbols(Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 basePos)
			{
				foreach (RichTextClip.TextLine line in this.lines_)
				{
					line.RepositionSymbols(symbols, basePos);
					basePos.Y += line.Size.Y;
				}
				return basePos;
			}
		}
		public class TextGroup
		{
			private List<RichTextClip.TextParagraph> paragraphs_ = new List<RichTextClip.TextParagraph>();
			private Vector2 size_ = Vector2.Zero;
			private Vector2 referenceSize_ = Vector2.Zero;
			
			public TextGroup()
			{
			}
			internal void Rebuild(string text, RenderableFont font, Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 refSize)
			{
				this.paragraphs_ = new List<RichTextClip.TextParagraph>();
				this.referenceSize_ = refSize;
				// '\n' and '\r' are separate separators, so "a\r\nb" produces an empty middle
				// paragraph, which still takes one line of height.
				string[] paragraphTexts = text.Split(RichTextClip.EolCharacters);
				RichTextClip.TextParagraph prevParagraph = null;
				for (int i = 0; i < paragraphTexts.Length; i++)
				{
					string paragraphText = paragraphTexts[i];
					RichTextClip.TextParagraph paragraph = new RichTextClip.TextParagraph();
					paragraph.Rebuild(paragraphText, font, symbols, refSize, prevParagraph);
					this.paragraphs_.Add(paragraph);
					prevParagraph = paragraph;
				}
				this.Recalculate();
			}
			private void Recalculate()
			{
				this.size_ = Vector2.Zero;
				foreach (RichTextClip.TextParagraph paragraph in this.paragraphs_)
				{
					if (this.size_.X < paragraph.Size.X)
					{
						this.size_.X = paragraph.Size.X;
					}
					this.size_.Y += paragraph.Size.Y;
				}
			}
			/// <summary>
			/// The Left and Top flags are checked first, and when neither side flag is set the text
			/// is centred. For example, with a reference width of 400 and text 300 wide, Right
			/// gives 100 and centred gives 50. With no layer, the reference height is 0, so centred
			/// text moves up by half its height.
			/// </summary>
			private Vector2 CalculateAlignmentOffset(TextAlignment alignment)
			{
				Vector2 offset = Vector2.Zero;
				if ((alignment & TextAlignment.Left) != 0)
				{
					offset.X = 0f;
				}
				else if ((alignment & TextAlignment.Right) != 0)
				{
					offset.X = this.referenceSize_.X - this.size_.X;
				}
				else
				{
					offset.X = 0.5f * (this.referenceSize_.X - this.size_.X);
				}
				if ((alignment & TextAlignment.Top) != 0)
				{
					offset.Y = 0f;
				}
				else if ((alignment & TextAlignment.Bottom) != 0)
				{
					offset.Y = this.referenceSize_.Y - this.size_.Y;
				}
				else
				{
					offset.Y = 0.5f * (this.referenceSize_.Y - this.size_.Y);
				}
				return offset;
			}
			internal void PaintText(RenderableFont font, Vector2 basePos, Color3 color, float opacity, TextAlignment alignment)
			{
				Vector2 alignmentOffset = this.CalculateAlignmentOffset(alignment);
				basePos += alignmentOffset;
				foreach (RichTextClip.TextParagraph paragraph in this.paragraphs_)
				{
					basePos = paragraph.PaintText(font, basePos, color, opacity);
				}
			}
			/// <summary>
			/// All pools are reset, then clips are handed out in reading order. Finally, used clips
			/// are shown and the rest are hidden. The painting and the symbol placement share
			/// CalculateAlignmentOffset, so text and icons stay aligned.
			/// </summary>
			internal void RepositionSymbols(Dictionary<string, RichTextClip.GfxSymbolGroup> symbols, Vector2 basePos, TextAlignment alignment)
			{
				Vector2 alignmentOffset = this.CalculateAlignmentOffset(alignment);
				basePos += alignmentOffset;
				foreach (KeyValuePair<string, RichTextClip.GfxSymbolGroup> symbol in symbols)
				{
					symbol.Value.ResetFreeIndex();
				}
				foreach (RichTextClip.TextParagraph paragraph in this.paragraphs_)
				{
					basePos = paragraph.RepositionSymbols(symbols, basePos);
				}
				foreach (KeyValuePair<string, RichTextClip.GfxSymbolGroup> symbol in symbols)
				{
					symbol.Value.UpdateVisibility();
				}
			}
		}
		/// <summary>
		/// A fixed pool of child clips for one marker. nextFreeIndex_ counts the clips handed out
		/// since the last reset.
		/// </summary>
		public class GfxSymbolGroup
		{
			private DisplayClip parentForSymbols_;
			private string textMarker_;
			private string layerName_;
			private int nextFreeIndex_ = 0;
			private int maxCount_ = 1;
			private List<DisplayClip> symbols_ = new List<DisplayClip>();
			public string TextMarker
			{
				get
				{
					return this.textMarker_;
				}
			}
			public string LayerName
			{
				get
				{
					return this.layerName_;
				}
			}
			public GfxSymbolGroup(DisplayClip parentForSymbols, string textMarker, string layerName, int maxCount)
			{
				this.parentForSymbols_ = parentForSymbols;
				this.textMarker_ = textMarker;
				this.layerName_ = layerName;
				this.maxCount_ = maxCount;
			}
			internal void CreateSymbols()
			{
				for (int i = 0; i < this.maxCount_; i++)
				{
					// Each clip is created as a child of the owning text clip from the named
					// layer.
					this.symbols_.Add(this.parentForSymbols_.CreateChild(this.layerName_, true));
				}
			}
			internal void ResetFreeIndex()
			{
				this.nextFreeIndex_ = 0;
			}
			internal DisplayClip GetNextSymbolForUse()
			{
				// Returns null once every clip in the pool has been handed out.
				if (this.nextFreeIndex_ > this.symbols_.Count - 1)
				{
					return null;
				}
				DisplayClip symbol = this.symbols_[this.nextFreeIndex_];
				this.nextFreeIndex_++;
				return symbol;
			}
			internal float GetWidth()
			{
				// Before CreateSymbols runs, or if the first clip has no layer, symbols measure 0
				// wide.
				if (this.symbols_.Count == 0)
				{
					return 0f;
				}
				DisplayClip symbol = this.symbols_[0];
				if (symbol.GeomLayer == null)
				{
					return 0f;
				}
				return symbol.GeomLayer.Width;
			}
			internal void UpdateVisibility()
			{
				for (int i = 0; i < this.symbols_.Count; i++)
				{
					DisplayClip symbol = this.symbols_[i];
					// Clips handed out since the last reset get opacity 1, and all others get
					// opacity 0.
					if (i < this.nextFreeIndex_)
					{
						symbol.Opacity = 1f;
					}
					else
					{
						symbol.Opacity = 0f;
					}
				}
			}
		}
	}
}
