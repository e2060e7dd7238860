/*
 * Models per-site security rules: each SecurityRule pairs a site string with a Type level, and
 * SecurityRules is a list of them matched by exact site. The site '(default)' is the fallback
 * entry, and the constructor, GetSavedStrings and SetSavedStrings each make sure it exists.
 * GetRuleType resolves a site to its level, falling back first to the '(default)' entry and then
 * to Confirm. GetSavedStrings and SetSavedStrings convert the list to and from 'site/TypeName'
 * strings used for persistence.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PlaceEngine
{
    public class SecurityRule
    {
        /// <summary>
        /// A rule built this way has no site and the Confirm level until Site is assigned.
        /// </summary>
        public SecurityRule()
        {
            site = null;
            rule = DefaultType;
        }
        public SecurityRule(string site,Type rule)
        {
            this.site = site;
            this.rule = rule;
        }

        string site;
        public string Site
        {
            get { return this.site; }
            set { this.site = value; }
        }
        Type rule;
        public Type Rule
        {
            get { return this.rule; }
            set { this.rule = value; }
        }

        /// <summary>
        /// 0,Through, 設定なし、対応プラグイン以外は素通り
        /// 1,Notify,情報漏洩のおそれがあれば通知する
        /// 2,Confirm,情報漏洩のおそれがあれば確認する
        /// 3,Confirm,情報漏洩のおそれがあれば確認する、無効な署名の場合 debugBuildの場合は２と同じ
        /// </summary>
        public enum Type : int
        {
            /// <summary>
            /// The numeric values run from 0 to 3 in this order; the saved form uses the names,
            /// though Enum.Parse also accepts the numbers.
            /// </summary>
            Through, Notify, Confirm, ConfirmInvalid
        }

        public static Type DefaultType { get { return Type.Confirm; } }
        public static String DefaultSite { get { return "(default)"; } }
        /// <summary>
        /// Returns a new object on each access, so editing a rule taken from here never changes
        /// later copies of the default.
        /// </summary>
        public static SecurityRule Default { get { return new SecurityRule(DefaultSite, DefaultType); } }
    }
    public class SecurityRules : List<SecurityRule>
    {
        public SecurityRules()
            : base()
        {
            // A new list therefore always starts with exactly one entry, the (default)/Confirm
            // rule.
            SetDefaultRule();
        }

        /// <summary>
        /// Appends the default rule only when no entry has the site '(default)', so repeated calls
        /// add no duplicates, and an existing default keeps its current level.
        /// </summary>
        public void SetDefaultRule()
        {
            foreach (SecurityRule rule in this)
            {
                if (rule.Site == SecurityRule.DefaultSite) return;
            }
            Add(SecurityRule.Default);
        }
        /// <summary>
        /// Updates the first entry whose site matches exactly, or else appends a new one, so this
        /// method never creates a duplicate site.
        /// </summary>
        public void Set(string site, SecurityRule.Type rule)
        {
            for (int i = 0; i < this.Count; ++i)
            {
                if (this[i].Site == site)
                {
                    this[i].Rule = rule;
                    return;
                }
            }
            Add(new SecurityRule(site, rule));
        }

        /// <summary>
        /// Has the side effect of adding the default rule if it is missing. Each entry becomes the
        /// site, '/' and the enum name, such as 'example.com/Notify'.
        /// </summary>
        public StringCollection GetSavedStrings()
        {
            SetDefaultRule();

            StringCollection savedSites = new StringCollection();
            foreach (SecurityRule rule in this)
            {
                savedSites.Add(rule.Site + "/" + rule.Rule);
            }
            return savedSites;

        }

        /// <summary>
        /// StringCollectionからSecurityRulesに変換する
        /// </summary>
        /// <param name="value">StringCollectionフォーマットは"URL/Enumからパースされる値"</param>
        public void SetSavedStrings(StringCollection value)
        {
            // The previous contents are discarded, including the default rule, which is re-added
            // after parsing if the input lacks it.
            Clear();
            foreach (String str in value)
            {
                String siteString = str.Substring(0, str.LastIndexOf('/'));
                String typeString = str.Substring(str.LastIndexOf('/') + 1);

                SecurityRule rule = new SecurityRule();
                rule.Site = siteString;
                try
                {
                    // An unrecognised type name makes Enum.Parse throw, and that entry is dropped.
                    // Repeated sites are all added as separate entries.
                    rule.Rule = (SecurityRule.Type)Enum.Parse(typeof(SecurityRule.Type), typeString);
                    Add(rule);
                }
                catch (Exception e)
                {
                }

            }
            SetDefaultRule();

        }
        /// <summary>
        /// Returns the level of the first entry whose site equals referer exactly. Otherwise it
        /// returns the level of the last '(default)' entry in the list, or Confirm when there is
        /// none. Example: [(default)/Notify, a/Through] gives Through for 'a' and Notify for 'b'.
        /// </summary>
        public SecurityRule.Type GetRuleType(string referer)
        {
            {
                SecurityRule.Type defaultType = SecurityRule.DefaultType;
                foreach (SecurityRule rule in this)
                {
                    if (rule.Site == referer)
                    {
                        return rule.Rule;
                    }
                    if (rule.Site == SecurityRule.DefaultSite)
                    {
                        defaultType = rule.Rule;
                    }
                }
                return defaultType;
            }
        }
        /// <summary>
        /// サイトが完全一致するルールを検索する。あてはまらなければnull
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public SecurityRule Search(string site)
        {
            // Uses ordinal string equality with no normalisation, so 'Example.com' and
            // 'example.com' are different sites; the first match wins.
            foreach (SecurityRule rule in this)
            {
                if (rule.Site == site) return rule;
            }
            return null;
        }

        /// <summary>
        /// (default)ルールをトップに持ってくる
        /// </summary>
        public void DefaultRuleToTop()
        {
            // Swaps rather than removing and reinserting: [a, b, (default)] becomes [(default), b,
            // a]. Nothing changes if there is no default entry or it is already first.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Site == SecurityRule.DefaultSite)
                {
                    if (i == 0) return;
                    SecurityRule rule = this[0];
                    this[0] = this[i];
                    this[i] = rule;
                    return;
                }
            }
        }
    }
}
