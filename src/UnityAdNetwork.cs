/*
 * Declares a singleton with two action fields and an empty Initialize method.
 */
using System;
using UnityEngine;

public class UnityAdNetwork : SingletonBase<UnityAdNetwork> {

	Action _success;
	Action _failure;

	public void Initialize () {
	}

}
