/* Stand-in for the display's script compiler (AngelScriptCompiler/ASCompiler.exe), which
   Script.Compile starts with the path of the generated .as file. It compiles that file with
   Debian's AngelScript (angelscript-dev) as one section "script1" and prints every message as
   "script1 (line, column) : ERR|WARN|INFO : message" (the form Script.ParseErrors reads), then
   "Compile Successful" when the build succeeds. Besides AngelScript's string, array and math
   add-ons it declares the application functions the product's scripts call: sendEvent, smRead,
   smWrite and Print. Nothing is run, so they do nothing. Built by .ci/build-stubs.sh. */
#define AS_USE_NAMESPACE // Debian builds AngelScript in its namespace
#include <angelscript.h>
#include <angelscript/scriptarray.h>
#include <angelscript/scriptmath.h>
#include <angelscript/scriptstdstring.h>
#include <cstdio>
#include <fstream>
#include <sstream>

using namespace AngelScript;

static void Message(const asSMessageInfo *msg, void *)
{
    const char *type = msg->type == asMSGTYPE_ERROR ? "ERR" : msg->type == asMSGTYPE_WARNING ? "WARN" : "INFO";
    printf("%s (%d, %d) : %s : %s\n", msg->section, msg->row, msg->col, type, msg->message);
}

static void Nothing(asIScriptGeneric *) {}

int main(int argc, char **argv)
{
    std::ifstream file(argc > 1 ? argv[1] : "", std::ios::binary);
    if (!file)
    {
        printf("ERR : Cannot read the script file %s\n", argc > 1 ? argv[1] : "(none given)");
        return 2;
    }
    std::stringstream text;
    text << file.rdbuf();
    std::string script = text.str();

    asIScriptEngine *engine = asCreateScriptEngine();
    engine->SetMessageCallback(asFUNCTION(Message), nullptr, asCALL_CDECL);
    RegisterStdString(engine);
    RegisterScriptArray(engine, true);
    RegisterScriptMath(engine);
    for (const char *declaration : { "void sendEvent(uint)", "bool smRead(uint, double &out)",
                                     "void smWrite(uint, double)", "void Print(const string &in)" })
        engine->RegisterGlobalFunction(declaration, asFUNCTION(Nothing), asCALL_GENERIC);

    asIScriptModule *module = engine->GetModule("script", asGM_ALWAYS_CREATE);
    module->AddScriptSection("script1", script.c_str(), script.size());
    int result = module->Build();
    if (result >= 0)
        printf("Compile Successful\n");
    engine->ShutDownAndRelease();
    return result >= 0 ? 0 : 1;
}
