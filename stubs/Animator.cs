// Stand-in for Unity's Animator (UnityEngine), written for this project's calls. Declared only; states and events come with their own issue.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime => 0;
        public bool IsName(string name) => false;
    }
}
