/*
 * Models one term of a boolean condition over a project object, and chains a list of such terms
 * into a single answer. Each term asks its Target to evaluate itself against SelectionValue and
 * may invert the result through its Qualifier. Its Operator says how it joins the term after it.
 * UpdateTargets re-points a list's targets at the nodes with the same ID in a given project.
 */
namespace CaldaVan.ISTree
{
    using System;
    using System.Collections.Generic;
    using CaldaVan.CommonUtil;
    using CaldaVan.UIFramework;

    [Layout(LayoutType.OneColumn)]
    public class Expression
    {
        public ISObject Target { get; set; }

        /// <summary>
        /// Typed view over SelectionValue. The getter narrows the stored int to a byte, keeping
        /// only its low eight bits, so in the default unchecked context 258 reads back as 2. The
        /// setter stores the enum's byte value.
        /// </summary>
        public ExprSelectionType Selection 
        { 
            get 
            {
                try
                {
                    return (ExprSelectionType)(byte)SelectionValue;
                }
                catch (Exception)
                {
                }
                return ExprSelectionType.None;
            }
            set
            {
                SelectionValue = (byte)value;
            }
        }

        /// <summary>
        /// Raw selection number handed to Target.Evaluate. The int constructor stores it untouched,
        /// while the enum paths pass through a byte.
        /// </summary>
        public int SelectionValue { get; set; }
        
        public ExprQualifierType Qualifier { get; set; }

        public ExprOperatorType Operator { get; set; }

        public Expression()
        {
            Target = null;
            SelectionValue = 0;
            Qualifier = ExprQualifierType.None;
            Operator = ExprOperatorType.None;
        }

        public Expression(ISObject target, int selValue = 0, ExprQualifierType qual = ExprQualifierType.None, ExprOperatorType op = ExprOperatorType.None)
        {
            Target = target;
            SelectionValue = selValue;
            Qualifier = qual;
            Operator = op;
        }

        public Expression(ISObject target, ExprSelectionType sel, ExprQualifierType qual = ExprQualifierType.None, ExprOperatorType op = ExprOperatorType.None)
        {
            Target = target;
            SelectionValue = (byte)sel;
            Qualifier = qual;
            Operator = op;
        }

        /// <summary>
        /// Shallow copy: the new expression refers to the same Target object as source, and source
        /// must not be null.
        /// </summary>
        public Expression(Expression source)
        {
            Target = source.Target;
            SelectionValue = source.SelectionValue;
            Qualifier = source.Qualifier;
            Operator = source.Operator;
        }

        public bool IsEmpty
        {
            get { return Target == null; }
        }
        /// <summary>
        /// Re-points every non-null target at the node of project with the same ID, changing the
        /// expressions in place; null targets stay null.
        /// </summary>
        public static void UpdateTargets(List<Expression> expressions, ISProject project)
        {
            foreach (Expression expression in expressions)
            {
                if( expression.Target != null )
                    expression.Target = project.FindNodeByID( expression.Target.ID );
            }
        } //end

        /// <summary>
        /// Folds the list strictly left to right with no precedence: each expression's Operator
        /// joins it to the next one, and None ends the chain early. For A true And, B false Or, C
        /// true None: true &amp; false = false, then false | true = true. The last expression's
        /// Operator is never read. Every term before a None is evaluated without short-circuit, and
        /// a null or empty list yields false.
        /// </summary>
        public static bool Evaluate(List<Expression> expressions)
        {
            if (expressions == null || expressions.Count == 0)
                return false;

            Expression expression = expressions[0];
            bool result = expression.Evaluate();

            for (int x = 1; x < expressions.Count; x++)
            {
                Expression nextExpression = expressions[x];

                switch (expression.Operator)
                {
                    case ExprOperatorType.And:
                        result &= nextExpression.Evaluate();
                        break;
                    case ExprOperatorType.Or:
                        result |= nextExpression.Evaluate();
                        break;
                    case ExprOperatorType.XOr:
                        result ^= nextExpression.Evaluate();
                        break;
                    case ExprOperatorType.None:
                        return result;
                } //end switch
                expression = nextExpression;
            }

            return result;
        }

        /// <summary>
        /// A term with no Target is false. Otherwise only Not inverts the target's answer, while
        /// ACK, Shunt and None pass it through unchanged.
        /// </summary>
        public bool Evaluate()
        {
            if (Target == null)
                return false;

            bool result = Target.Evaluate(SelectionValue);

            switch (Qualifier)
            {
                case ExprQualifierType.ACK:
                    return result;
                case ExprQualifierType.Not:
                    return !result;
                case ExprQualifierType.Shunt:
                    return result;
            }

            return result;
        }

        /// <summary>
        /// True as soon as any expression's target reports itself as an evaluation point for
        /// target. Expressions without a target are skipped, and an empty list gives false.
        /// </summary>
        public static bool HasEvaluationPoint( List<Expression> expressionList, ISObject target )
        {
            foreach( Expression expression in expressionList )
            {
                if (expression.Target != null && expression.Target.IsEvaluationPoint(expression, target))
                    return true;
            }
            return false;
        }

        #region User Method Overrides
        /// <summary>
        /// Builds the target's text followed by the optional parts, such as "&lt;target&gt; (3) Not
        /// And" for selection 3. A zero selection and a None qualifier or operator are left out,
        /// and an expression without a target gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Target != null)
            {
                string result = Target.ToString();
                if (SelectionValue != 0)
                    result += string.Format(" ({0})", SelectionValue);
                if (Qualifier != ExprQualifierType.None)
                    result += string.Format(" {0}", Qualifier);
                if (Operator != ExprOperatorType.None)
                    result += string.Format(" {0}", Operator);
                return result;
            }
            return string.Empty;
        }
        #endregion User Method Overrides
    }  //end class
}  //end namespace
