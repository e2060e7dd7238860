/*
 * Shows a borderless, always-on-top popup in the bottom-right corner of the primary screen's
 * working area that reports a Rule for a referring address or asks about it. The constructor picks
 * the message and the visible controls from the Rule. The Load and Shown handlers then set a
 * deadline and push the window topmost without taking focus. timerClose fades the window in, waits
 * for the deadline, then fades it out and closes with Result Timeout, unless OK or Cancel closes
 * it first with Allow or Deny. OK also rewrites the "address/Type" entries in
 * PEConf.Instance.SavedRules from the chosen radio button.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PlaceEngine
{
    /// <summary>
    /// The popup must not take focus from the user's current window, so ShowWithoutActivation,
    /// CreateParams and goto_topmost each apply the no-activate behaviour.
    /// </summary>
    public class FormNotify : Form
    {
        //User32.dllの使用
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowPos(IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int x,
            int y,
            int cx,
            int cy,
            uint uiFlags);

        //DLLの使用
        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr HWND);

        /// <summary>
        /// Used as a pair in goto_topmost to OR WS_EX_NOACTIVATE into the extended style of the
        /// existing handle while keeping its other bits.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd,
            int index);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd,
            int index, int newStyle);


        //GetWindowLongの定数
        private const int GWL_EXSTYLE = -20;

        //SetWindowPosの定数
        //ウィンドウのサイズを変更しない
        private const uint SWP_NOSIZE = 0x0001;
        //ウィンドウを移動しない
        private const uint SWP_NOMOVE = 0x0002;
        //ウィンドウをアクティブ化しない
        private const uint SWP_NOACTIVATE = 0x0010;

        //表示されてもウィンドウをアクティブ化しない
        private const int WS_EX_NOACTIVATE = 0x08000000;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.Timer timerClose;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RadioButton radioButtonConfirm;
        private System.Windows.Forms.RadioButton radioButtonNotify;
        private System.Windows.Forms.RadioButton radioButtonThrough;
        private System.Windows.Forms.Label labelNext;

        private string referer;
        /// <summary>
        /// Address written into saved rules; every constructor branch sets it to referer, and an
        /// empty value is never appended as a new rule.
        /// </summary>
        private string refurl;
        private string appname;
        /// <summary>
        /// Set once the deadline passes; from then on each tick fades the window out instead of
        /// checking the deadline.
        /// </summary>
        private bool closing;
        /// <summary>
        /// Stays default(DateTime), zero ticks, until FormNotify_Load sets it; timerClose_Tick
        /// skips the deadline check while it is unset.
        /// </summary>
        private DateTime timeout;
        
        public Rule FNRule;
        /// <summary>
        /// False only for Rule.ConfirmInvalid, in which case buttonOK_Click writes the saved rules
        /// back unchanged.
        /// </summary>
        private bool isValid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows コンポーネント生成のために必要です
        /// <summary>
        /// 必要なメソッドおよびメンバ変数です。これらを削除したり変更したりしないでください。 
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNotify));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelMsg = new System.Windows.Forms.Label();
            this.timerClose = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.radioButtonConfirm = new System.Windows.Forms.RadioButton();
            this.radioButtonNotify = new System.Windows.Forms.RadioButton();
            this.radioButtonThrough = new System.Windows.Forms.RadioButton();
            this.labelNext = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;            
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelMsg
            // 
            this.labelMsg.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMsg, "labelMsg");
            this.labelMsg.Name = "labelMsg";
            // 
            // timerClose
            // 
            this.timerClose.Enabled = true;
            this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PlaceEngine.Properties.Resources.logo;
            this.pictureBox1.InitialImage = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // radioButtonConfirm
            // 
            resources.ApplyResources(this.radioButtonConfirm, "radioButtonConfirm");
            this.radioButtonConfirm.Name = "radioButtonConfirm";
            this.radioButtonConfirm.UseVisualStyleBackColor = true;
            // 
            // radioButtonNotify
            // 
            resources.ApplyResources(this.radioButtonNotify, "radioButtonNotify");
            this.radioButtonNotify.Name = "radioButtonNotify";
            this.radioButtonNotify.UseVisualStyleBackColor = true;
            // 
            // radioButtonThrough
            // 
            this.radioButtonThrough.Checked = true;
            resources.ApplyResources(this.radioButtonThrough, "radioButtonThrough");
            this.radioButtonThrough.Name = "radioButtonThrough";
            this.radioButtonThrough.TabStop = true;
            this.radioButtonThrough.UseVisualStyleBackColor = true;
            // 
            // labelNext
            // 
            resources.ApplyResources(this.labelNext, "labelNext");
            this.labelNext.Name = "labelNext";
            // 
            // FormNotify
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelNext);
            this.Controls.Add(this.radioButtonThrough);
            this.Controls.Add(this.radioButtonNotify);
            this.Controls.Add(this.radioButtonConfirm);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNotify";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormNotify_Paint);
            this.Load += new System.EventHandler(this.FormNotify_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Holds Timeout when the constructor ends; only buttonCancel_Click and buttonOK_Click set
        /// Deny or Allow, and the fade-out sets Timeout again just before closing.
        /// </summary>
        private RuleResult result;
        public RuleResult Result
        {
            get { return result; }
            set { result = value; }
        }

        private void FormNotify_Shown(object sender, EventArgs e)
        {
            goto_topmost();
        }

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet. Because SWP_NOMOVE
        /// and SWP_NOSIZE are passed, SetWindowPos ignores the coordinates given and only moves the
        /// window into the HWND_TOPMOST layer without activating it; the actual position comes from
        /// FNInitializeComponent. SetFocus with a null handle leaves no focused window in this
        /// thread.
        /// </summary>
        private void goto_topmost()
        {
            Rectangle r = Screen.PrimaryScreen.WorkingArea;
            IntPtr HWND_TOPMOST = new IntPtr(-1);
            IntPtr hwnd = this.Handle;

            int exStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            SetWindowLong(hwnd, GWL_EXSTYLE, exStyle | WS_EX_NOACTIVATE);

            SetWindowPos(this.Handle, HWND_TOPMOST, r.Width - this.Width, r.Height - this.Height, this.Width, this.Height, SWP_NOACTIVATE | SWP_NOMOVE | SWP_NOSIZE);

            SetFocus(IntPtr.Zero);
        }

        /// <summary>
        /// True until the fade-in reaches full opacity.
        /// </summary>
        bool opening = true;

        public FormNotify(string _referer, string _appname, Rule rule, string lang)
        {
            if (rule == Rule.ConfirmInvalid)
            {
                isValid = false;
            }
            else
            {
                isValid = true;
            }
            InitializeComponent();
            referer = _referer;
            appname = _appname;
            refurl = "";
            string host;
            if (referer.StartsWith("http"))
            {
                refurl = referer;
                if (appname != null)
                {
                    host = String.Format("{0} ({1})", appname, refurl);
                }
                else
                {
                    host = refurl;
                }
            }
            else if (appname != null)
            {
                refurl = referer;
                host = referer;
            }
            else
            {
                refurl = referer;
                host = referer;
            }
            FNRule = rule;
            // Through shows no message text. Notify shows only the message, in a window 90 pixels
            // high. Confirm keeps every control. ConfirmInvalid hides the rule choice and moves
            // both buttons up to y=82 in a window 110 pixels high. Any other value keeps the
            // designer layout.
            switch (FNRule)
            {
                case Rule.Through:
                    Result = RuleResult.Allow;
                    labelMsg.Text = "";
                    break;
                case Rule.Notify:
                    Result = RuleResult.Allow;
                    labelMsg.Text = String.Format(Properties.Resources.StringNotify, host);
                    buttonCancel.Visible = false;
                    buttonOK.Visible = false;
                    labelNext.Visible = false;
                    radioButtonThrough.Visible = false;
                    radioButtonNotify.Visible = false;
                    radioButtonConfirm.Visible = false;
                    this.Height = 90;
                    break;
                case Rule.Confirm:
                    labelMsg.Text = String.Format(Properties.Resources.StringConfirm, host);
                    break;
                case Rule.ConfirmInvalid:
                    labelMsg.Text = String.Format(Properties.Resources.StringConfirmInvalid, host);
                    labelNext.Visible = false;
                    radioButtonThrough.Visible = false;
                    radioButtonNotify.Visible = false;
                    radioButtonConfirm.Visible = false;
                    buttonCancel.Location = new Point(buttonCancel.Location.X, 82);
                    buttonOK.Location = new Point(buttonOK.Location.X, 82);

                    this.Height = 110;
                    break;
            }
            // Must run after the height changes above, because the corner position is computed
            // from the final Height.
            FNInitializeComponent();
            Result = RuleResult.Timeout;
        }


        /// <summary>
        /// Aligns the window with the bottom-right corner of the working area; for example, an area
        /// 1040 high and Height 90 give y=950. Opacity 0.1 is where the fade-in in timerClose_Tick
        /// starts.
        /// </summary>
        private void FNInitializeComponent()
        {
            Rectangle r = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(r.Width - Width, r.Height - Height);
            Opacity = 0.1;
            this.Shown += new EventHandler(FormNotify_Shown);

        }

        private Rule readRule(string referer)
        {
            Rule rule=Rule.Confirm;
            string host;		//HTTP HOST:の部分を切り出し
            string type;		//ルールの種類 "Through", "Notify", "Confirm"
            System.Collections.Specialized.StringCollection SavedRules = PlaceEngine.PEConf.Instance.SavedRules; //保存された全てのルールが含まれている
            foreach (string str in SavedRules)
            {
                host = str.Substring(0, str.LastIndexOf('/'));
                type = str.Substring(str.LastIndexOf('/') + 1);
                if (host == referer)
                {
                    switch (type)
                    {
                        case "Through":
                            return Rule.Through;
                        case "Notify":
                            return Rule.Notify;
                        case "Confirm":
                            return Rule.Confirm;
                    }
                }
                else if (host == "(default)")
                {
                    switch (type)
                    {
                        case "Through":
                            rule = Rule.Through;
                            break;
                        case "Notify":
                            rule = Rule.Notify;
                            break;
                        case "Confirm":
                            rule = Rule.Confirm;
                            break;
                    }
                }
            }
            return rule;
        }

        //Cancelボタン
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Result = RuleResult.Deny;
            this.Close();
        }
        //Allowボタン
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Rebuilds the whole rule list, replacing entries for refurl with the chosen type and
            // copying all others unchanged. It appends a new entry only if none matched, then
            // stores the list back into PEConf.
            Result = RuleResult.Allow;
            bool notFound = true;
            System.Collections.Specialized.StringCollection rules = new System.Collections.Specialized.StringCollection();
            foreach (string saved in PEConf.Instance.SavedRules)
            {
                //すでに登録されているドメイン
                if (isValid && saved.StartsWith(refurl + "/") && saved.LastIndexOf('/') == refurl.Length)
                {
                    notFound = false;
                    if (radioButtonThrough.Checked)
                    {
                        rules.Add(refurl + "/Through");
                    }
                    else if (radioButtonNotify.Checked)
                    {
                        rules.Add(refurl + "/Notify");
                    }
                    else if (radioButtonConfirm.Checked)
                    {
                        rules.Add(refurl + "/Confirm");
                    }
                }
                else
                {
                    rules.Add(saved);
                }
            }
            // For ConfirmInvalid, whose rule choice is hidden, the saved entries stay as they are
            // and no new entry is added. An empty refurl is never added either.
            if (isValid)
            {
                if (notFound && refurl != "")
                {
                    if (radioButtonThrough.Checked)
                    {
                        rules.Add(refurl + "/Through");
                    }
                    else if (radioButtonNotify.Checked)
                    {
                        rules.Add(refurl + "/Notify");
                    }
                    else if (radioButtonConfirm.Checked)
                    {
                        rules.Add(refurl + "/Confirm");
                    }
                }
            }
            PEConf.Instance.SavedRules = rules;
            this.Close();
        }

        /// <summary>
        /// The timer is enabled in InitializeComponent and uses the default 100 ms interval. Fading
        /// in from 0.1 takes about 9 ticks, and fading out by 0.05 from 1.0 to below 0.1 takes
        /// about 19 ticks, roughly two seconds. Ticks can arrive before Load sets timeout, which is
        /// why the boot comparison skips the deadline check.
        /// </summary>
        private void timerClose_Tick(object sender, EventArgs e)
        {
            DateTime boot = new DateTime(0);

            if (opening)
            {
                Opacity += 0.1;
                if (Opacity >= 1.0)
                    opening = false;
            }
            if (closing)
            {
                Opacity -= 0.05;
                if (Opacity < 0.1)
                {
                    Result = RuleResult.Timeout;
                    Close();
                    return;
                }
            }
            else
            {
                if (!timeout.Equals(boot))
                {
                    if (timeout < DateTime.Now)
                    {
                        closing = true;
                        return;
                    }
                }
            }
        }

        private void FormNotify_Load(object sender, EventArgs e)
        {
            if (FNRule == Rule.Confirm || FNRule == Rule.ConfirmInvalid)
            {
                // Prompts that wait for a choice stay 35 seconds and the other rules 3 seconds,
                // both counted from Load, so the fade-in time is included.
                timeout = System.DateTime.Now.AddSeconds(35);
                this.goto_topmost();
            }
            else
            {
                timeout = System.DateTime.Now.AddSeconds(3);
                this.goto_topmost();
            }
        }

        /// <summary>
        /// The form has no border (FormBorderStyle.None), so a one-pixel-inset dark gray frame is
        /// drawn on each paint.
        /// </summary>
        private void FormNotify_Paint(object sender, PaintEventArgs e)
        {
            using (Pen p = new Pen(Color.DarkGray))
            {
                e.Graphics.DrawRectangle(p, new Rectangle(1, 1, Width - 2, Height - 2));
            }
        }

        /// <summary>
        /// Makes Show display the popup without activating it.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds WS_EX_NOACTIVATE when the handle is created, before goto_topmost sets it again on
        /// the live window.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }
    }
}
