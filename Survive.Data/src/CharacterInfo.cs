/*
 * Plain data for a character: a name, a move speed and eight direction bound values, all public
 * fields with no logic.
 */
namespace Survive.Data
{
    public class CharacterInfo
    {
        public string Name;
        public float MoveSpeed;
        /// <summary>
        /// The eight bound names run in a loop from Back round through Right, Front and Left to
        /// Back.
        /// </summary>
        public float MoveDirBound_Back_BackRight;
        public float MoveDirBound_BackRight_Right;
        public float MoveDirBound_Right_FrontRight;
        public float MoveDirBound_FrontRight_Front;
        public float MoveDirBound_Front_FrontLeft;
        public float MoveDirBound_FrontLeft_Left;
        public float MoveDirBound_Left_BackLeft;
        public float MoveDirBound_BackLeft_Back;
    }
}
