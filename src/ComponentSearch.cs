/*
 * Names four search scopes, numbered 0 to 3: self, parents, children and scene.
 */
using UnityEngine;




public enum ComponentSearch
{
    SELF = 0,
    PARENTS = 1,
    CHILDREN = 2,
    SCENE = 3
}
