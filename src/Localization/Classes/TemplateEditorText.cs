/*
 * English texts for the print-layout designer: the names of the items the user can add and of the
 * preset layouts, read from one shared Instance and settable so each text can be overwritten.
 */
namespace dslrBooth.Localization.Classes
{
    /// <summary>
    /// The print-layout designer's strings, in English.
    /// </summary>
    public class TemplateEditorText
    {
        /// <summary>
        /// One object for the whole application, built when the type is first used.
        /// </summary>
        public static TemplateEditorText Instance { get; } = new TemplateEditorText();

        /// <summary>
        /// The shape and picture entries are one word each, naming the kind of item added.
        /// </summary>
        public string TemplateEditorAddButton_Image { get; set; } = "Image";
        public string TemplateEditorAddLabel_Photo { get; set; } = "Photo";
        public string TemplateEditorAddButton_Line { get; set; } = "Line";
        public string TemplateEditorAddButton_Ellipse { get; set; } = "Ellipse";
        public string TemplateEditorAddButton_Star { get; set; } = "Star";
        public string TemplateEditorAddButton_Rectangle { get; set; } = "Rectangle";
        public string TemplateEditorAddButton_QR_Code { get; set; } = "QR Code";
        /// <summary>
        /// The text for no preset layout; it reads the same as the sharpening profile None in
        /// GlobalText but is a separate property.
        /// </summary>
        public string TemplateEditorLabel_None { get; set; } = "None";
        /// <summary>
        /// Each preset label spells out its name's parts: the pose count, the arrangement (one
        /// large with three small, or a single or double strip) and the orientation.
        /// </summary>
        public string TemplateEditorLabel_Four_poses_single_strip_horizontal { get; set; } = "Four poses, single strip, horizontal";
        public string TemplateEditorLabel_Four_poses_double_strip_vertical { get; set; } = "Four poses, double strip, vertical";
        public string TemplateEditorLabel_Four_poses_single_strip_vertical { get; set; } = "Four poses, single strip, vertical";
        public string TemplateEditorLabel_One_Large_Three_small_horizontal { get; set; } = "One large, three small, horizontal";
        public string TemplateEditorLabel_One_Pose_double_strip_horizontal { get; set; } = "One pose, double strip, horizontal";
        public string TemplateEditorLabel_One_Pose_double_strip_vertical { get; set; } = "One pose, double strip, vertical";
        public string TemplateEditorLabel_One_Pose_single_strip_horizontal { get; set; } = "One pose, single strip, horizontal";
        public string TemplateEditorLabel_One_Pose_single_strip_vertical { get; set; } = "One pose, single strip, vertical";
        public string TemplateEditorLabel_Three_poses_double_strip_vertical { get; set; } = "Three poses, double strip, vertical";
        public string TemplateEditorLabel_Two_poses_double_strip_horizontal { get; set; } = "Two poses, double strip, horizontal";
    }
}
