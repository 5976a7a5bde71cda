/*
 * A WPF text box that holds its text to a fixed-width pattern built from the InputMask string. In
 * that string I, D, A and W, in either case, mark editable slots for digits, digits or a decimal
 * point, letters, and letters or digits; any other character is a fixed literal. Changing
 * InputMask rebuilds the slot list, which the other methods index by text position, so while a
 * mask is set the text has one character per slot and '_' in empty slots. Every write to Text
 * passes through a coercion callback that clamps hour and minute digits by caret position and then
 * rebuilds the text against the slots. Key, text-input and paste handlers overwrite slots in place
 * and move a privately tracked caret that skips literals.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace WpfMg2240.cls
{
    /// <summary>
    /// With an empty mask every handler returns early and ValidateTextInternal passes text through,
    /// so the control behaves as a plain TextBox.
    /// </summary>
    internal class MaskedTextBox : TextBox
    {
        /// <summary>
        /// Registered in the static constructor with a change callback that rebuilds the slot list,
        /// so setting a mask also re-fits the current text.
        /// </summary>
        public static readonly DependencyProperty InputMaskProperty;

        /// <summary>
        /// One entry per mask character, in order; entry i governs character i of Text.
        /// </summary>
        private List<InputMaskChar> _maskChars;
        /// <summary>
        /// Caret position used by the key and input handlers. It is set from mouse clicks, the
        /// selection start and the Move helpers, and copied back to CaretIndex after edits.
        /// </summary>
        private int _caretIndex;
        /// <summary>
        /// Static, so one value is shared by every instance; it is written only by the Is24HR
        /// setter.
        /// </summary>
        private static bool _is24Hr;

        // <summary>
        /// Masked Text
        /// </summary>
        public string InputMask
        {
            get { return GetValue(InputMaskProperty) as string; }
            set { SetValue(InputMaskProperty, value); }
        }

        /// <summary>
        /// Registered as "Is24HR" with a default of true. The change callback Set24HR does nothing,
        /// so only the CLR setter below also updates the static _is24Hr.
        /// </summary>
        public static DependencyProperty Is24HrProperty = DependencyProperty.Register(
            "Is24HR", typeof(bool), typeof(MaskedTextBox),
            new PropertyMetadata(true,Set24HR));

        public bool Is24HR
        {
            get { return (bool)GetValue(Is24HrProperty); }
            set { SetValue(Is24HrProperty,value);
            MaskedTextBox._is24Hr = value;
            }
        }

        /// <summary>
        /// 檢查字串 是否符合Mask 文字格式
        /// </summary>
        /// <returns></returns>
        public bool IsTextValid()
        {
            string displayText;
            return ValidateTextInternal(Text, out displayText);
        }


        /// <summary>
        /// Text gets a coerce callback for this type, so every write from code, bindings or the
        /// handlers below is reshaped to the mask.
        /// </summary>
        static MaskedTextBox()
        {
            TextProperty.OverrideMetadata(typeof(MaskedTextBox), new FrameworkPropertyMetadata(null, Text_CoerceValue));
            InputMaskProperty = DependencyProperty.Register("InputMask", typeof(string), typeof(MaskedTextBox),
                                                            new PropertyMetadata(string.Empty, InputMask_Changed));
            
        } 

        /// <summary>
        /// Pasting is routed through MaskedTextBox_Paste, which replaces the whole text or nothing.
        /// </summary>
        public MaskedTextBox()
        {
            _maskChars = new List<InputMaskChar>();
            DataObject.AddPastingHandler(this, MaskedTextBox_Paste);
        }

        #region Overrides

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// A click moves the caret without a key event, so the tracked index is synced here for the
        /// next Backspace or arrow key.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            _caretIndex = CaretIndex;
        }

        /// <summary>
        /// Handled keys never reach TextBox's own editing, so characters are overwritten rather
        /// than removed and the text length stays fixed.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (_maskChars.Count == 0)
                return;

            // Delete clears every slot at once, not only the one at the caret.
            if (e.Key == Key.Delete)
            {
                Text = GetDefaultText();
                _caretIndex = CaretIndex = 0;
                e.Handled = true;
                return;
            }

            // At position 0 with no selection this branch is skipped.
            if (e.Key == Key.Back
                && (_caretIndex > 0 || SelectionLength > 0))
            {
                if (SelectionLength > 0)
                    DeleteSelectedText();
                else
                {
                    // Steps to the previous editable slot and blanks it. With mask "II:II", text
                    // "12:45" and caret 3, the caret moves over ':' to 1, giving "1_:45".
                    MoveBack();
                    var chars = Text.ToCharArray();
                    chars[_caretIndex] = _maskChars[_caretIndex].GetDefaultChar();
                    Text = new string(chars);
                }

                // Restores the visible caret, which the Text assignment may have moved.
                CaretIndex = _caretIndex;
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Left)
            {
                MoveBack();
                e.Handled = true;
                return;
            }

            // Space only moves forward and leaves the current slot unchanged.
            if (e.Key == Key.Right || e.Key == Key.Space)
            {
                MoveForward();
                e.Handled = true;
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            if (_maskChars.Count == 0)
                return;

            // Typing over a selection writes at its first slot. CaretIndex is left alone here,
            // because setting it would clear the selection before DeleteSelectedText runs.
            _caretIndex = SelectionStart;

            // The caret is past the last slot, so there is nothing to overwrite and the input is
            // swallowed.
            if (_caretIndex == _maskChars.Count)
            {
                e.Handled = true;
                return;
            }

            // One character fills one slot; input of any other length is dropped.
            if (e.Text.Length == 1 && ValidateInputChar(e.Text[0], _maskChars[_caretIndex].ValidationFlags))
            {
                // The selection is blanked first, so only its first slot receives the character.
                if (SelectionLength > 0) DeleteSelectedText();

                // Overwrites the slot instead of inserting. A literal slot has flags None, so any
                // character passes the check, but coercion restores the literal and the net effect
                // is a step forward.
                var chars = Text.ToCharArray();
                chars[_caretIndex] = e.Text[0];
                Text = new string(chars);
                // Skips literals so the next keystroke lands on an editable slot, e.g. from 1 to 3
                // over the ':' in "II:II".
                MoveForward();
            }

            // Rejected characters are marked handled as well, so TextBox never inserts them.
            e.Handled = true;
        }

        #endregion
        #region Validation

        /// <summary>
        /// None accepts any character. Otherwise the character passes if any set flag accepts it;
        /// None, which GetValues also returns, never matches a set bit.
        /// </summary>
        protected virtual bool ValidateInputChar(char input, InputMaskValidationFlags validationFlags)
        {
            var success = validationFlags == InputMaskValidationFlags.None;
            if (!success)
            {
                foreach (var value in Enum.GetValues(typeof(InputMaskValidationFlags)))
                {
                    var flag = (InputMaskValidationFlags)value;
                    if ((flag & validationFlags) != 0 && ValidateCharInternal(input, flag))
                    {
                        success = true;
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Builds on the default text, so positions beyond the input, literal positions and
        /// rejected characters keep their default. Mask "II:II" and input "1a:3" give "1_:3_" and
        /// false. Empty input, or input longer than the mask, fails and yields the default text.
        /// </summary>
        protected virtual bool ValidateTextInternal(string text, out string displayText)
        {
            if (_maskChars.Count == 0)
            {
                displayText = text;
                return true;
            }

            var displayTextSB = new StringBuilder(GetDefaultText());
            var success = !string.IsNullOrEmpty(text) && !(text.Length > _maskChars.Count);
            if (success)
                for (var i = 0; i < text.Length; i++)
                {
                    if (!_maskChars[i].IsLiteral())
                    {
                        // A point already in place stays; the one-point rule is for new input.
                        if ((text[i] == '.' && i < Text.Length && Text[i] == '.') || ValidateInputChar(text[i], _maskChars[i].ValidationFlags))
                            displayTextSB[i] = text[i];
                        else
                            success = false;
                    }
                }
            displayText = displayTextSB.ToString();
            return success;
        }

        #endregion

        #region Helper

        /// <summary>
        /// Replaces the selection with the matching part of the default text, so literals stay and
        /// editable slots become '_'. Selecting "2:4" in "12:45" gives "1_:_5".
        /// </summary>
        protected virtual void DeleteSelectedText()
        {
            var displayTextSB = new StringBuilder(Text);
            var displayText = GetDefaultText();
            var selectionStart = SelectionStart;
            var selectionLength = SelectionLength;
            displayTextSB.Remove(selectionStart, selectionLength);
            displayTextSB.Insert(selectionStart, displayText.Substring(selectionStart, selectionLength));
            Text = displayTextSB.ToString();
            CaretIndex = _caretIndex = selectionStart;
        }

        /// <summary>
        /// "i" and "I" both mark an integer slot; any other character returns false and becomes a
        /// literal.
        /// </summary>
        protected virtual bool IsPlaceholderChar(char character, out InputMaskValidationFlags validationFlags)
        {
            validationFlags = InputMaskValidationFlags.None;
            switch (character.ToString().ToUpper())
            {
                case "I":
                    validationFlags = InputMaskValidationFlags.AllowInteger;
                    break;
                case "D":
                    validationFlags = InputMaskValidationFlags.AllowDecimal;
                    break;
                case "A":
                    validationFlags = InputMaskValidationFlags.AllowAlphabet;
                    break;
                case "W":
                    validationFlags = InputMaskValidationFlags.AllowAlphanumeric;
                    break;
            }
            return validationFlags != InputMaskValidationFlags.None;
        }
        #endregion

        #region DependencyPropertyCallbacks
        /// <summary>
        /// Clamps by SelectionStart at the moment of the write. Position 0 must hold 0-2, otherwise
        /// '0'. Position 1 must be 0-3 when position 0 is '2'. Position 3 must be 0-5. Typing '7'
        /// into the first slot of "__:__" stores "0_:__".
        /// </summary>
        private static object Text_CoerceValue(DependencyObject obj, object value)
        {
            var me = (MaskedTextBox)obj;
            //強制修改 小時區段 不可大於23
            if (value != null && value.ToString().Length > 0)
            {
                switch (me.SelectionStart)
                {
                    case 0://時
                        if (!Regex.IsMatch(value.ToString().Substring(0, 1), @"^([0-2])$"))
                        {
                            value = "0" + value.ToString().Substring(1);
                        }
                        break;
                    case 1://時
                        if (value.ToString().Length > 1 && value.ToString().Substring(0, 1).Equals("2") && !Regex.IsMatch(value.ToString().Substring(1, 1), @"^([0-3])$"))
                        {
                            value = value.ToString().Substring(0, 1) + "0" + value.ToString().Substring(2);
                        }
                        break;

                    case 3://分
                        if (value.ToString().Length > 3 && !Regex.IsMatch(value.ToString().Substring(3, 1), @"^([0-5])$"))
                        {
                            value = value.ToString().Substring(0, 3) + "0" + value.ToString().Substring(4);
                        }
                        break;
                }
            }
            //end

            if (value == null || value.Equals(String.Empty))
            {
                // Null or empty becomes the all-placeholder text, e.g. "__:__".
                value = me.GetDefaultText();
            }
            else if (value.ToString().Length > 0)
            {
                string displayText;
                // The success flag is ignored, so the rebuilt text is stored even when characters
                // were rejected, each becoming '_'.
                me.ValidateTextInternal(value.ToString(), out displayText);
                value = displayText;

             
            }
            return value;
        }

        private static void InputMask_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as MaskedTextBox).UpdateInputMask();
        }

        private static void Set24HR(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Text is replaced only when every character fits its slot and the input is no longer than
        /// the mask. Characters at literal positions are dropped, so "12-45" pastes as "12:45". The
        /// default paste is always cancelled.
        /// </summary>
        private void MaskedTextBox_Paste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string))
               )
            {
                var val = e.DataObject.GetData(typeof(string)).ToString(); // Paste here!
                string text;
                if (ValidateTextInternal(val, out text))
                {
                    Text = text;
                }
            }
            e.CancelCommand();
        }
        #endregion

        /// <summary>
        /// Clearing Text while the list is empty coerces it to an empty string. The old text
        /// survives only if it passes the new mask as a whole; otherwise the placeholders are
        /// shown.
        /// </summary>
        private void UpdateInputMask()
        {
            var displayText = Text;
            _maskChars.Clear();
            Text = string.Empty;
            var inputMask = InputMask;
            var is24Hr = Is24HR;

            if (string.IsNullOrEmpty(inputMask))
                return;

            var validationFlags = InputMaskValidationFlags.None;

            for (var i = 0; i < inputMask.Length; i++)
            {
                // Mask "II:II" yields two integer slots, a ':' literal and two integer slots, so
                // the default text is "__:__".
                if (IsPlaceholderChar(inputMask[i], out validationFlags))
                {
                    var maskChar = new InputMaskChar(validationFlags);
                    _maskChars.Add(maskChar);
                }
                else
                    _maskChars.Add(new InputMaskChar(inputMask[i]));
            }

            string text;
            if (displayText.Length > 0 && ValidateTextInternal(displayText, out text))
                Text = text;
            else
                Text = GetDefaultText();
        }

        /// <summary>
        /// A decimal point passes only in an AllowDecimal slot while the current Text has no point.
        /// Otherwise those slots take only what int.TryParse accepts as a single character, a
        /// digit. char.IsNumber also accepts non-ASCII numerals.
        /// </summary>
        private bool ValidateCharInternal(char input, InputMaskValidationFlags validationType)
        {
            var success = false;
            
            switch (validationType)
            {
                case InputMaskValidationFlags.AllowInteger:
                case InputMaskValidationFlags.AllowDecimal:
                    if (validationType == InputMaskValidationFlags.AllowDecimal && input == '.' && !Text.Contains('.'))
                        success = true;
                    else
                    {
                        int result;
                        success = int.TryParse(input.ToString(), out result);
                    }
                    break;
                case InputMaskValidationFlags.AllowAlphabet:
                    success = char.IsLetter(input);
                    break;
                case InputMaskValidationFlags.AllowAlphanumeric:
                    success = char.IsLetter(input) || char.IsNumber(input);
                    break;
            }
            return success;
        }

        /// <summary>
        /// Literal slots give their character and editable slots '_'; an empty list gives an empty
        /// string.
        /// </summary>
        private string GetDefaultText()
        {
            var displayTextSB = new StringBuilder();
            foreach (var maskChar in _maskChars)
                displayTextSB.Append(maskChar.GetDefaultChar());
            return displayTextSB.ToString();
        }

        /// <summary>
        /// Moves to the next editable slot or to one past the last slot, updating both caret
        /// values; from 4 in "II:II" it goes to 5. At the end it does nothing.
        /// </summary>
        private void MoveForward()
        {
            var i = _caretIndex;
            while (i < _maskChars.Count)
            {
                if (++i == _maskChars.Count || !_maskChars[i].IsLiteral())
                {
                    _caretIndex = CaretIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Stops at the previous editable slot, or at 0 even when slot 0 is a literal. At 0 it does
        /// nothing.
        /// </summary>
        private void MoveBack()
        {
            var i = _caretIndex;
            while (i > 0)
            {
                if (--i == 0 || !_maskChars[i].IsLiteral())
                {
                    _caretIndex = CaretIndex = i;
                    break;
                }
            }
        }

        //判斷是否符合HH：mm 格式
        private bool verificationText(string mStr)
        {
            // One- or two-digit hours 0-23 and minutes up to 59, separated by a full-width colon
            // rather than ':'. "9：05" matches, "24：00" does not.
            string pattern = @"^((20|21|22|23|[0-1]?\d)：[0-5]?\d)$";
            return Regex.IsMatch(mStr, pattern);
        }     

        #region Nested Types

        /// <summary>
        /// An editable slot carries validation flags and '\0' as its literal; a literal slot
        /// carries its character and flags None.
        /// </summary>
        private class InputMaskChar
        {
            private InputMaskValidationFlags _validationFlags;
            private char _literal;

            public InputMaskChar(InputMaskValidationFlags validationFlags)
            {
                _validationFlags = validationFlags;
                _literal = '\0';
            }

            public InputMaskChar(char literal)
            {
                _literal = literal;
            }

            public InputMaskValidationFlags ValidationFlags
            {
                get { return _validationFlags; }
                set { _validationFlags = value; }
            }

            public char Literal
            {
                get { return _literal; }
                set { _literal = value; }
            }

            /// <summary>
            /// '\0' marks a placeholder, so a slot is literal exactly when its character is
            /// non-zero.
            /// </summary>
            public bool IsLiteral()
            {
                return _literal != '\0';
            }

            public char GetDefaultChar()
            {
                return IsLiteral() ? Literal : '_';
            }


            
        }

        /// <summary>
        /// Separate bits let ValidateInputChar test a combination, though IsPlaceholderChar only
        /// produces single flags.
        /// </summary>
        [Flags]
        protected enum InputMaskValidationFlags
        {
            None = 0,
            AllowInteger = 1 << 0,
            AllowDecimal = 1 << 1,
            AllowAlphabet = 1 << 2,
            AllowAlphanumeric = 1 << 3
        }

        #endregion


    }
}
