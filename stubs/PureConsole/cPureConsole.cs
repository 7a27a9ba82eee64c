// Stand-in for PureConsole's cPureConsole, the in-game log console component Game adds. There is
// no screen to show it on; Debug's output already goes to the process console.
using UnityEngine;

public class cPureConsole : MonoBehaviour { }
