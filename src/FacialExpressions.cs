using UnityEngine;

/// <summary>
/// Shows one facial expression child at a time.
/// </summary>
public class FacialExpressions : MonoBehaviour
{
	/// <summary>
	/// Expressions, named as the children that show them.
	/// </summary>
	public enum ExpressionType { Default, Ouch }

	/// <summary>
	/// Shows the child named after the expression and hides the others.
	/// </summary>
	public void SetExpression(ExpressionType expression)
	{
		var expressionName = expression.ToString();
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(child.name == expressionName);
		}
	}
}
