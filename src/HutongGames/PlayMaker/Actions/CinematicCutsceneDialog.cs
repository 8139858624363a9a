/*
 * Runs one cutscene line of dialog. On entry it finds the cutscene UI, writes the speaker's
 * colored name, localizes and colors the line, and shows the first character. OnUpdate reveals one
 * more character every typingPerFrame frames through ColorText. A single finished touch completes
 * the text, or closes the dialog when the text was already complete. Closing hides the whole
 * cutscene UI and finishes the action, while the text field holds the displayed string and
 * textSource keeps the key.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("시나리오 연출 컷씬 대화창")]
    public class CinematicCutsceneDialog : FsmStateAction {
        private const int MaxTextLine = 3;

        [Tooltip("영웅 or 몬스터의 UniqueID")]
        public int uniqueID = 0;

        [Tooltip("영웅 or 몬스터 타입")]
        public ClientGameDefine.UnitType unitType = ClientGameDefine.UnitType.Hero;

        [Tooltip("대사")]
        public string text = "ScenarioDialog_0001";
        [Tooltip("이름 색")]
        public Color nameColor = new Color(255 / 255f, 91 / 255f, 64 / 255f, 255f);
        [Tooltip("텍스트 색")]
        public Color textColor = new Color(46 / 255f, 46 / 255f, 46 / 255f, 255f);
        [Tooltip("글자가 타이핑되는 속도(n프레임 당 1글자)")]
        public int typingPerFrame = 20;

        private CinematicUICutscene cutsceneUI = null;

        private ColorText colorText = null;

        // 대화창 텍스트 정보(TextBox)
        UILabel textLabel = null;
        int textSize = 0;

        /// <summary>
        /// Counts characters of text including the color markup, and typing is complete when it
        /// equals text.Length.
        /// </summary>
        int displayedTextCount = 0;
        /// <summary>
        /// Set once the dialog closes, so later touches and repeated closes do nothing.
        /// </summary>
        bool isEndDialog = false;

        string updateText;
        string textSource = null;

        public override void OnEnter() {
            Initialize();

            UpdateText();
        }

        /// <summary>
        /// Prefers the cinematic UI and falls back to the tutorial manager's cutscene UI.
        /// </summary>
        void Initialize() {
            if (CinematicUI.Instance != null) {
                cutsceneUI = CinematicUI.Instance.cutsceneUI;
            }
            else if (TutorialManager.Instance != null) {
                cutsceneUI = TutorialManager.Instance.cutsceneUI;
            }

            string actorName = string.Empty;
            // The name comes from the hero or monster table by uniqueID; other unit types leave it
            // empty.
            if (unitType == ClientGameDefine.UnitType.Hero) {
                actorName = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.HERO_NAME_KEY, false);
            }
            else if (unitType == ClientGameDefine.UnitType.Monster) {
                actorName = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.NAME_KEY, false);
            }
            actorName = ClientUtilityDefine.ConvertColorString(Localization.Get(actorName), nameColor);
            cutsceneUI.nameLabel.text = Localization.Get(actorName);

            textLabel = cutsceneUI.dialogLabel;

            // The field is overwritten with the localized, colored string; the key is kept, so
            // entering the state again starts from the key.
            if (textSource == null) {
                textSource = text;
            }
            text = Localization.Get(textSource);
            string textColorString = ColorUtility.ToHtmlStringRGBA(textColor);
            // The markup adds 13 characters: brackets around the 8 hex digits of RGBA plus a
            // closing [-]. A 5 character line therefore has a length of 18, and typing walks all
            // 18.
            text = "[" + textColorString + "]" + text + "[-]";
            textSize = text.Length;
            displayedTextCount = 0;
            isEndDialog = false;

            if (colorText == null) {
                colorText = new ColorText();
            }
            // ColorText parses the marked-up string once, so that UpdateText can ask it for each
            // prefix.
            colorText.ParsingText(text);

            cutsceneUI.SetSpeacker(unitType, uniqueID);
            cutsceneUI.gameObject.SetActive(true);
            cutsceneUI.dialogLabel.gameObject.SetActive(true);
        }

        bool IsFirst()
        {
            FsmState baseState = Fsm.PreviousActiveState;

            for (int i = 0; i < baseState.Actions.Length; i++)
            {
                FsmStateAction targetAction = baseState.Actions[i];
                if (targetAction != null)
                {

                }
            }

            for (int i = 0; i < Fsm.FsmList.Count; i++)
            {
                Fsm targetFsm = Fsm.FsmList[i];
            }

            return true;
        }

        /// <summary>
        /// Typing runs on frame counts rather than time, so its speed depends on the frame rate.
        /// </summary>
        public override void OnUpdate() {
            if (Time.frameCount % typingPerFrame == 0) {
                UpdateText();
            }

            // Only a single-finger touch that ends this frame counts as a tap.
            if (Input.touchCount == 1) {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Ended)
                {
                    OnTouch();
                }
            }
        }

        public void OnTouch()
        {
            if (isEndDialog)
            {
                return;
            }

            // The end check is taken before the text is filled, so a tap during typing only
            // completes the text and a later tap closes the dialog.
            bool wasEnd = IsEnd();
            EndUpdateText();

            if (wasEnd == true)
            {
                CloseDialog();
            }
            else
            {
                EndUpdateText();
            }
        }

        /// <summary>
        /// Hides the whole cutscene UI, not just the dialog, before handing control back to the
        /// state machine.
        /// </summary>
        void CloseDialog() {
            if (isEndDialog) {
                return;
            }

            SetActiveTouchMark(false);

            isEndDialog = true;

            cutsceneUI.gameObject.SetActive(false);

            Finish();
        }
        

        float CalculateTextTypingInterval(float _voiceLength) {
            float defaultDelta = 0.1f;
            if (CinematicUI.Instance != null) {
                defaultDelta = CinematicUI.Instance.dialogTypingSpeed;
            }

            if (_voiceLength == 0.0f || textSize == 0) {
                return defaultDelta;
            }

            return _voiceLength / textSize;
        }
        void CalculateSize(UILabel _label, string _actorName, string _text) {
            if (textLabel == null)
            {
                return;
            }

            textLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

            if (_actorName != null && _actorName.Length > 0)
            {
                textLabel.text = _actorName + "\n" + _text;
            }
            else
            {
                textLabel.text = _text;
            }

            int lineCount = ClientUtilityDefine.GetTextLineCount(textLabel.text);
            if (lineCount < MaxTextLine)
            {
                for (int i = 0; i < MaxTextLine - lineCount; i++)
                {
                    textLabel.text += "\n";
                }
            }

            textLabel.overflowMethod = UILabel.Overflow.ClampContent;
            textLabel.text = string.Empty;
        }

        /// <summary>
        /// Does nothing before Initialize sets the label or once every character is shown.
        /// Otherwise it fits the next prefix from ColorText to the label's line limit and advances
        /// the count by one.
        /// </summary>
        void UpdateText() {
            if (textLabel == null || displayedTextCount == text.Length) {
                return;
            }

            updateText = string.Empty;

            updateText += colorText.GetText(displayedTextCount + 1);
            ClientUtilityDefine.ArrangeTextByMaxLineCount(ref updateText, textLabel.maxLineCount);
            textLabel.text = updateText;
            displayedTextCount++;

            // Reaching the end shows the full arranged text at once.
            if (IsEnd() == true)
            {
                EndUpdateText();
            }
        }

        public bool IsEnd()
        {
            if (text != null && text.Length == displayedTextCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the line-arranged full text back into the text field and shows it, marking typing
        /// complete.
        /// </summary>
        public void EndUpdateText() {
            if (text == null || textLabel == null)
            {
                return;
            }

            displayedTextCount = text.Length;
            ClientUtilityDefine.ArrangeTextByMaxLineCount(ref text, textLabel.maxLineCount);
            textLabel.text = text;
            textLabel.gameObject.SetActive(true);
            textLabel.gameObject.transform.localScale = Vector3.one;
            textLabel.transform.localScale = Vector3.one;

            SetActiveTouchMark(true);
        }

        public void SetActiveTouchMark(bool _active) {
            UISprite touchMark = null;

            if (touchMark == null)
            {
                return;
            }

            if (_active == true) {
                GameObject bossBase = ClientGameDefine.FindChildGameObject(textLabel.gameObject, "TouchMarkLink");
                if (bossBase != null) {
                    touchMark.gameObject.transform.parent = bossBase.transform;
                    ClientGameDefine.ResetTransform(touchMark.gameObject.transform);
                }
            }

            touchMark.gameObject.SetActive(_active);
        }
    }
}
