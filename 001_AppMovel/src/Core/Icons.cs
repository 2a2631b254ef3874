/*
 * Collects named icon characters in one static class so views can refer to an icon by name instead
 * of by code point. Each field holds a one-character string from the Unicode private use area,
 * which has no glyph of its own. It only shows as an icon when the control displaying it uses a
 * font that maps that code point. Nothing here loads or picks that font, so the mapping depends on
 * wherever the text is rendered.
 */
namespace AppMovel.Core
{
    /// <summary>
    /// The fields are public static and neither readonly nor const. Any code can reassign one at
    /// run time, and every later reader sees the new value. They also can't be used where a
    /// compile-time constant is required, such as attribute arguments or switch case labels.
    /// </summary>
    public static class Icons
    {
        /// <summary>
        /// Renaming a field breaks, at compile time, any code that refers to it. Changing only its
        /// value silently changes what every reference displays.
        /// </summary>
        public static string AngleUp = "\uF106";
        public static string AngleDown = "\uF107";
        public static string AngleDoubleUp = "\uF102";
        public static string AngleDoubleDown = "\uF103";

        public static string LocationArrow = "\uf124";
        public static string Phone = "\uf095";
        //source: https://fontawesome.com/v5.15/icons/file-alt?style=solid
        public static string FileAlt = "\uF15C";

        //source: https://fontawesome.com/v5.15/icons/file-alt?style=outline
        public static string FileAltO = "\uF0F6";

        //source: https://fontawesome.com/v5.15/icons/check-square
        public static string CheckSquare = "\uF14A";

        //source: https://fontawesome.com/v5.15/search?q=square&o=r&m=free
        public static string Square = "\uF0C8";

        //source: https://fontawesome.com/v5.15/icons/qrcode
        public static string QrCode = "\uF029";

        //souce: https://fontawesome.com/v5.15/icons/envelope
        public static string Envelope = "\uF0E0";

        public static string Birthday = "\uF1FD";   //source: https://fontawesome.com/v5.15/icons/birthday-cake?style=solid

        //https://fontawesome.com/v4.7.0/icon/bookmark
        public static string Bookmark = "\uF02E";

        public static string Cog = "\uF013";    //source: https://fontawesome.com/v5.15/icons/cog?style=solid
        public static string Cogs = "\uF085";   //source: https://fontawesome.com/v5.15/icons/cogs?style=solid
        public static string UserNinja = "\uF504";  //source: https://fontawesome.com/v5.15/icons/user-ninja?style=solid
        public static string User = "\uF007";   //source: https://fontawesome.com/v5.15/icons/user?style=solid
        public static string Ticket = "\uF3FF";   //source: https://fontawesome.com/v5.15/icons/ticket-alt?style=solid

        public static string Ticket4 = "\uf145";    //source: https://fontawesome.com/v5.15/icons/ticket-alt?style=solid

        public static string EllipsisH = "\uF141";  //source: https://fontawesome.com/v5.15/icons/ellipsis-h?style=solid

        public static string EllipsisV = "\uF142";  //source: https://fontawesome.com/v5.15/icons/ellipsis-v?style=solid

        public static string Tubo = "\uF492";   //source: https://fontawesome.com/v5.15/icons/vial?style=solid

        public static string UserMedico = "\uF0F0";     //source: https://fontawesome.com/v5.15/icons/user-md?style=solid

        public static string Calendar = "\uF073";   //source: https://fontawesome.com/v5.15/icons/calendar-alt?style=solid

        public static string Share = "\uF1E0";       //source: https://fontawesome.com/v5.15/icons/share-alt?style=solid

        public static string Stethoscope = "\uF0F1"; //source: https://fontawesome.com/v5.15/icons/stethoscope?style=solid

        public static string Info = "\uF05A"; //Source: https://fontawesome.com/v5.15/icons/info?style=solid
        public static string SquareMinus = "\uF146"; //Source: https://fontawesome.com/v5.15/icons/minus-square?style=solid
        public static string Plus = "\uF067"; //Source: https://fontawesome.com/v5.15/icons/plus?style=solid
        public static string Check = "\uF00C"; //Source: https://fontawesome.com/v5.15/icons/check?style=solid
        public static string Search = "\uF002"; //Source: https://fontawesome.com/v5.15/icons/search?style=solid
        public static string Camera = "\uF030"; //Source: https://fontawesome.com/v5.15/icons/camera?style=solid
        public static string Exclamation = "\uF12A"; //Source: https://fontawesome.com/v5.15/icons/exclamation?style=solid
        public static string ExclamationCircle = "\uF06A"; //Source: https://fontawesome.com/v5.15/icons/exclamation-circle?style=solid
        public static string ArrowLeft = "\uF060"; //Source: https://fontawesome.com/v5.15/icons/arrow-left?style=solid
        public static string RedoAlt = "\uF2F9"; //Source: https://fontawesome.com/v5.15/icons/redo-alt?style=solid
        public static string BriefcaseMedical = "\uF469"; //Source: https://fontawesome.com/v5.15/icons/briefcase-medical?style=solid
        public static string ChevronRight = "\uF054"; //Source: https://fontawesome.com/v5.15/icons/chevron-right?style=solid
        public static string ExclamationTriangle = "\uF071"; //Source: https://fontawesome.com/v5.15/icons/exclamation-triangle?style=solid
        /// <summary>
        /// Holds the same character as Info above, so both names render the same glyph. Because
        /// they are separate fields, reassigning one leaves the other unchanged.
        /// </summary>
        public static string InfoCircle = "\uF05A"; //Source: https://fontawesome.com/v5.15/icons/info-circle?style=solid
        public static string QuestionCircle = "\uF059"; //Source: https://fontawesome.com/v5.15/icons/question-circle?style=solid
    }
}
