/*
 * Init reads ShowDecoratorSingleton.Instance into a local variable and does nothing else.
 */
using UnityEngine;

public class SpinShowList: MonoBehaviour {
	public void Init(){
		ShowDecorator Instance = ShowDecoratorSingleton.Instance;
	}
}
