/*
 * Turns animator parameter and state names into integer hashes once, in Awake, and stores them in
 * static fields so any script can drive animators by int instead of by string. The fields are
 * shared by every instance and read 0 until some HashId component has woken, so code that reads
 * them earlier gets 0.
 */
using UnityEngine;

namespace MisaVan
{
    public class HashId : MonoBehaviour
    {
        public static int None;

        /// <summary>
        /// These hash the bare names Left, Right, Up and Down, so the animator parameters must
        /// carry exactly those names, not the field names.
        /// </summary>
        public static int DirectionLeft;
        public static int DirectionRight;
        public static int DirectionUp;
        public static int DirectionDown;
        public static int CancelHelpDirection;


        public static int ItemJumpLeft;
        public static int ItemJumpRight;
        public static int ItemJumpUp;
        public static int ItemJumpDown;

        public static int PutBlock;

        public static int Item1Win;
        public static int Item2Win;

        public static int SwitchItems;


        /// <summary>
        /// The hashed names drop the Create prefix and are RainbowItem0 and RainbowItem1.
        /// </summary>
        public static int CreateRainbowItem0;
        public static int CreateRainbowItem1;


        public static int FlagLeft;
        public static int FlagRight;
        public static int FlagUp;
        public static int FlagDown;

        public static int InitBlock;
        /// <summary>
        /// Hashed from BlockRelax, not InitBlockRelax.
        /// </summary>
        public static int InitBlockRelax;

        public static int BirdFly;

        public static int BtnUndo;

        public static int ScoreCount;
        public static int PlusHelp;

        /// <summary>
        /// Animator.StringToHash returns the same value for the same string, so a second HashId
        /// instance just rewrites identical values.
        /// </summary>
        private void Awake()
        {
            //This function returns a hash representation of the string property
            None = Animator.StringToHash("None");

            DirectionLeft = Animator.StringToHash("Left");
            DirectionRight = Animator.StringToHash("Right");
            DirectionUp = Animator.StringToHash("Up");
            DirectionDown = Animator.StringToHash("Down");

            CancelHelpDirection = Animator.StringToHash("CancelHelpDirection");

            ItemJumpUp = Animator.StringToHash("ItemJumpUp");
            ItemJumpDown = Animator.StringToHash("ItemJumpDown");
            ItemJumpRight = Animator.StringToHash("ItemJumpRight");
            ItemJumpLeft = Animator.StringToHash("ItemJumpLeft");

            PutBlock = Animator.StringToHash("PutBlock");

            Item1Win = Animator.StringToHash("Item1Win");
            Item2Win = Animator.StringToHash("Item2Win");

            SwitchItems = Animator.StringToHash("SwitchItems");

            CreateRainbowItem0 = Animator.StringToHash("RainbowItem0");
            CreateRainbowItem1 = Animator.StringToHash("RainbowItem1");

            FlagLeft = Animator.StringToHash("FlagLeft");
            FlagRight = Animator.StringToHash("FlagRight");
            FlagDown = Animator.StringToHash("FlagDown");
            FlagUp = Animator.StringToHash("FlagUp");

            InitBlock = Animator.StringToHash("InitBlock");
            InitBlockRelax = Animator.StringToHash("BlockRelax");

            BirdFly = Animator.StringToHash("BirdFly");

            ScoreCount = Animator.StringToHash("ScoreCount");
            PlusHelp = Animator.StringToHash("PlusHelp");
        }
    }
}
