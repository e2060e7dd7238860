/*
 * Shows the location-request popup for one site and rule, plays the user by setting radio buttons
 * and clicking, then checks the form's Result and the rules left in PEConf.Instance.SavedRules.
 * Each Confirm test sets the saved rules first, so its expected list starts from a known state.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PlaceEngine.Tests
{
    /// <summary>The client's location-request popup; the test plays the host that asks and reads Result.</summary>
    public class NotifyTests
    {
        const string SITE = "http://site.example";

        static Control Find(Control parent, string name)
        {
            // Searches nested controls too and takes the first match; a missing name throws.
            return parent.Controls.Find(name, true)[0];
        }

        static FormNotify Show(Rule rule)
        {
            FormNotify form = new FormNotify(SITE, "Sample App", rule, "en-US");
            form.Show();
            // Handles pending window messages so the shown form's controls are ready before the
            // test reads them.
            Application.DoEvents();
            return form;
        }

        static string[] Rules()
        {
            return PEConf.Instance.SavedRules.Cast<string>().ToArray();
        }

        [Fact]
        public void ConfirmOkStoresTheChosenRuleForTheSite()
        {
            // A rule for a longer address under the site is another site's, and stays.
            PEConf.Instance.SavedRules = new StringCollection { "(default)/Confirm", SITE + "/page/Through" };
            using (FormNotify form = Show(Rule.Confirm)) {
                Assert.Contains("Sample App", Find(form, "labelMsg").Text);
                Assert.Contains(SITE, Find(form, "labelMsg").Text);
                ((RadioButton)Find(form, "radioButtonNotify")).Checked = true;
                ((Button)Find(form, "buttonOK")).PerformClick();
                Assert.Equal(RuleResult.Allow, form.Result);
            }
            // Choosing Notify appends the site's rule after the existing ones.
            Assert.Equal(new[] { "(default)/Confirm", SITE + "/page/Through", SITE + "/Notify" }, Rules());
            Assert.Equal(SecurityRule.Type.Notify, PEConf.Instance.GetSecurityRules().GetRuleType(SITE));
            using (FormNotify form = Show(Rule.Confirm)) {
                ((RadioButton)Find(form, "radioButtonConfirm")).Checked = true;
                ((Button)Find(form, "buttonOK")).PerformClick();
            }
            // Choosing Confirm for the same site replaces its Notify entry instead of adding a
            // second one.
            Assert.Equal(new[] { "(default)/Confirm", SITE + "/page/Through", SITE + "/Confirm" }, Rules());
        }

        [Fact]
        public void ConfirmCancelDeniesAndKeepsTheRules()
        {
            PEConf.Instance.SavedRules = new StringCollection { "(default)/Confirm" };
            using (FormNotify form = Show(Rule.Confirm)) {
                ((Button)Find(form, "buttonCancel")).PerformClick();
                Assert.Equal(RuleResult.Deny, form.Result);
            }
            // Cancel leaves the saved rules as they were.
            Assert.Equal(new[] { "(default)/Confirm" }, Rules());
        }

        [Fact]
        public void NotifyShowsTheMessageAndFadesOutByItself()
        {
            // Not wrapped in using, since the test waits for the form to hide or dispose on its
            // own.
            FormNotify form = Show(Rule.Notify);
            Assert.Contains(SITE, Find(form, "labelMsg").Text);
            Assert.False(Find(form, "buttonOK").Visible || Find(form, "buttonCancel").Visible || Find(form, "radioButtonNotify").Visible);
            Assert.True(TestEnv.WaitFor(() => form.IsDisposed || !form.Visible));
            Assert.Equal(RuleResult.Timeout, form.Result);
        }

        [Fact]
        public void ConfirmInvalidHasNoRuleRowsAndAddsNoRule()
        {
            PEConf.Instance.SavedRules = new StringCollection { "(default)/Confirm", SITE + "/Notify" };
            using (FormNotify form = Show(Rule.ConfirmInvalid)) {
                Assert.False(Find(form, "radioButtonThrough").Visible || Find(form, "labelNext").Visible);
                // With the rule rows hidden, both buttons sit higher, at a Top of 82.
                Assert.Equal(82, Find(form, "buttonOK").Top);
                Assert.Equal(82, Find(form, "buttonCancel").Top);
                ((Button)Find(form, "buttonOK")).PerformClick();
                Assert.Equal(RuleResult.Allow, form.Result);
            }
            // The site's saved rule is kept, not replaced by the hidden choice.
            Assert.Equal(new[] { "(default)/Confirm", SITE + "/Notify" }, Rules());
        }
    }
}
