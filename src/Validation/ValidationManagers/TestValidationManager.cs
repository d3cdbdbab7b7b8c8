/*
 * Registers a validation manager for IValidationTestObject that loads its rules from
 * TestRuleCollection. Alongside it is ValidationTestObject, a class implementing that interface.
 * Its Memo, Identifier and ChangeCtr are plain auto-properties that rules can read and set.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    using System.ComponentModel;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.Services.Validation.RuleCollections;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// The attribute names IValidationTestObject as the type this manager is registered for, and
    /// ValidationTestObject below implements that interface.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IValidationTestObject))]
    public class TestValidationManager : ValidationManager<IValidationTestObject>
    {
        #region Constructor

        public TestValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is built per manager instance and only its Rules are handed to
            // the base class, the same pattern the generated managers follow.
            var testRule = new TestRuleCollection();
            base.AddBusinessRules(testRule.Rules);
        }

        #endregion
    }
    #region ValidationTestObject
    public class ValidationTestObject : IValidationTestObject
    {
        public bool Equals(IDomainObject other)
        {
            throw new System.NotImplementedException();
        }

        public event PropertyChangedEventHandler ObjectPropertyChanged;

        public int Id
        {
            get
            {
                // Raises the event with null event arguments and no null check on the handler,
                // so it throws if no handler is attached.
                ObjectPropertyChanged(this, null);
                throw new System.NotImplementedException();
            }
        }

        public bool IsNew
        {
            get { throw new System.NotImplementedException(); }
        }

        public byte[] ChangeCtr
        {
            get; set;

        }

        public ulong RowVersion
        {
            get { throw new System.NotImplementedException(); }
        }

        public VALNEVIK.Huxley.API.Enums.ObjectState ObjectState
        {
            get { throw new System.NotImplementedException(); }
        }

        public bool IsPropertyDirty(string propertyName)
        {
            throw new System.NotImplementedException();
        }

        public bool IsDirty()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Memo and Identifier are plain auto-properties with no change tracking, so setting them
        /// does not raise ObjectPropertyChanged.
        /// </summary>
        public string Memo
        {
            get;
            set; 

        }

        public string Identifier
        {
            get;
            set; 

        }
    }
    #endregion
}
