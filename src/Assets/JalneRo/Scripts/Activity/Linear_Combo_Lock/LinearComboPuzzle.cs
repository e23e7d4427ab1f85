using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Puzzle")]
public class LinearComboPuzzle : Puzzle {
	public LinearComboDial[] m_dials;			// The dials that make up the lock
	public StateBool m_activationBool;			// The bool that signifies whether the puzzle is available

	// Puzzle is only active if we're on the input layer and the activation variable is true
	public override bool CanBeActive {
		get {
			return Layer.IsInputLayer(gameObject) && m_activationBool.Value;
		}
	}

	// Compares the symbols in the dials to their goal symbols and randomizes if they don't all match
	public void CheckCompleted() {
		if (System.Array.TrueForAll(m_dials, (LinearComboDial lcd) => {
			return lcd.m_symbol == lcd.m_goalSymbol;
		})) {
			StartCoroutine(OnCompleted());
		}
		else {
			// Randomize all dials if the combination isn't valid
			foreach (LinearComboDial dial in m_dials) {
				dial.Randomize();
			}
		}
	}
}
