/*
 * Declares Game as a ClientGameDefine subclass whose only member is an empty constructor.
 */
using UnityEngine;
using TDBLoader;

public class Game : ClientGameDefine {

        public Game() {
        }
}
