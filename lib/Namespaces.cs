// Namespaces that only a using line names, and that hold no type the code uses.
namespace VALNEVIK.Huxley.DataAccessLayer.Data { }
namespace VALNEVIK.Huxley.ProductManagement.Tp.Access { }
namespace VALNEVIK.Huxley.ServiceModel.Core { }
namespace VALNEVIK.Huxley.Services.Integration { }
namespace VALNEVIK.Huxley.Services.Integration.Resources.Exceptions { }
namespace VALNEVIK.Huxley.API.DAO { }
namespace VALNEVIK.Huxley.BusinessLayer.RecurringTransaction.Exceptions { }
namespace VALNEVIK.Huxley.BusinessLayer.API.RecurringTransaction { }
namespace VALNEVIK.Huxley.Services.API.Queries.RecurringTransaction { }
namespace VALNEVIK.Huxley.Core { }
namespace VALNEVIK.Huxley.Persistence { }
namespace VALNEVIK.Huxley.People.Services { }
namespace VALNEVIK.Huxley.BusinessLayer.Repositories.RecurringTransactions { }
namespace VALNEVIK.Huxley.BusinessLayer.ValidationHelpers { }
namespace VALNEVIK.Huxley.API.Core.Validation.Business { }
namespace VALNEVIK.Huxley.API.Core.Validation.Validators { }
