/*
 * Models a survey question and its answer choices for JSON serialization and data binding.
 * QuestionType, Question and Answers raise change notifications through the base class's
 * NotifyPropertyChanged. Required is a plain auto-property and does not notify. Each answer's
 * selection state is kept out of the serialized JSON.
 */
using dslrBooth.Core.Classes;
using Helpers.Classes;
using Newtonsoft.Json;

namespace dslrBooth.Core.Survey
{
    public class AnswerItem
    {
        public string Title { get; set; }

        /// <summary>
        /// Selection is runtime state only: it is skipped when serializing, so a deserialized
        /// answer starts with the bool default, false.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }

        public AnswerItem()
        {
            // Title starts as an empty string rather than null.
            this.Title = "";            
        }
    }

    public class SurveyQuestion : BaseClass
    {
        private string _question = null;
        private AsyncObservableCollection<AnswerItem> _answers = null;
        private QuestionType _questionType = QuestionType.ShortAnswer;

        public QuestionType QuestionType
        {
            get { return this._questionType; }
            set { this._questionType = value; this.NotifyPropertyChanged("QuestionType"); }
        }
        public string Question
        {
            get { return this._question; }
            set { this._question = value; this.NotifyPropertyChanged("Question");}
        }                

        public bool Required { get; set; }

        public AsyncObservableCollection<AnswerItem> Answers
        {
            get { return this._answers; }
            set { this._answers = value; this.NotifyPropertyChanged("Answers");}
        }

        /// <summary>
        /// A new question starts as a short-answer question with one blank answer, so its Answers
        /// list is not empty at creation.
        /// </summary>
        public SurveyQuestion()
        {
            this.Answers = new AsyncObservableCollection<AnswerItem>();
            this.Answers.Add(new AnswerItem());
            QuestionType = QuestionType.ShortAnswer;
        }
    }
}
