/*
 * Decides per request whether a block of markup appears. Trimming picks an analyser from its
 * Analyser setting and asks it to judge Expression against the request and context. Only when the
 * answer is true does it build its Content template into a container child.
 */
using System.Web.UI;

namespace CydaVik.IXTEREN.Controls
{
    public enum TrimmingAnalyser
    {
        Membership,
        FieldContent
    }

    /// <summary>
    /// Creates its content template only when the chosen analyser's expression holds for this
    /// request.
    /// </summary>
    [ParseChildren(true)]
    public class Trimming : Control
    {
        /// <summary>
        /// Write-only from markup. It stays null if never set and is passed to the analyser
        /// unchanged.
        /// </summary>
        private string expression;
        public string Expression
        {
            set { expression = value; }
        }

        private TrimmingAnalyser analyser;
        public TrimmingAnalyser Analyser
        {
            set { analyser = value; }
        }

        private ITemplate content;
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TrimmingContrainer))]
        public ITemplate Content
        {
            get { return content; }
            set { content = value; }
        }

        protected override void CreateChildControls()
        {
            IExpressionAnalyser expressionAnalyser;
            // An unset Analyser is Membership, the enum's first value. Any other value falls to
            // FieldContentAnalyser.
            if (analyser == TrimmingAnalyser.Membership)
            {
                expressionAnalyser = new MembershipAnalyser();
            }
            else
            {
                expressionAnalyser = new FieldContentAnalyser();
            }

            // Without a template the analyser is never asked and nothing is added.
            if (content != null && expressionAnalyser.AnalyseExpression(expression, Page.Request, Context))
            {
                TrimmingContrainer container = new TrimmingContrainer(this);
                content.InstantiateIn(container);
                Controls.Add(container);
            }
        }
    }
}
