/*
 * Builds the web host, registers controllers, the HTTP client factory and twelve scoped
 * interface-to-implementation pairs, then maps the controllers' attribute routes and runs until
 * shutdown. Controllers and services get their dependencies through their constructors from these
 * registrations.
 */
using jalroNor.PeerReview.Myprofile.Application.Interface;
using jalroNor.PeerReview.Myprofile.Appliccation.Interface;
using jalroNor.PeerReview.Myprofile.Appliccation.Repository;
using jalroNor.PeerReview.Myprofile.Infrastructure;
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Application.Services;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Repository;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddHttpClient();
// Scoped means one instance per HTTP request, shared by every object resolved within that request.
builder.Services.AddScoped<Iservice, Service>();
builder.Services.AddScoped<IRepository, LoginRepository>();
builder.Services.AddScoped<IRegistrationInfo, Registration>();
builder.Services.AddScoped<IRegistrationRepository, RegistrationRepository>();
builder.Services.AddScoped<IInstitution, Institution>();
builder.Services.AddScoped<IInstitutionRepository, InstitutionRepository>();
builder.Services.AddScoped<IAutoOrcidService, AutoOrcidService>();
builder.Services.AddScoped<IAutoOrcidRepo, AutoOrcidRepo>();
builder.Services.AddScoped<IPeerReviewValidationServices, PeerReviewValidationServices>();
builder.Services.AddScoped<IPeerReviewValidationRepo, PeerrReviewValidationrepository>();
builder.Services.AddScoped<IPublication, Publicationservice>();
builder.Services.AddScoped<IPublicationRepository, PublicationRepository>();

// Every registration must come before Build, because the service collection is read-only after it.
var app = builder.Build();

app.MapControllers();

app.Run();
