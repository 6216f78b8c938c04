#include <fstream>
#include <vector>
#include "SystemServiceClientExtensions.h"

namespace AhsokaSystem
{
	MessageReplyStatus LoadApplication(SystemServiceClient& client, const std::string& packagePath, bool autoload)
	{
		std::ifstream file(packagePath, std::ios::binary | std::ios::ate);
		if (!file)
			return MessageReplyStatus::ERROR;

		LoadApplication request;
		request.set_file_name("autoload.opv");
		request.set_file_size((int)file.tellg());
		request.set_timeout_in_ms(5000);
		request.set_autoload(autoload);
		file.seekg(0);

		auto reply = client.LoadApplication(request);
		if (!reply || reply->reply_status() != MessageReplyStatus::SUCCESS)
			return reply ? reply->reply_status() : MessageReplyStatus::TIMEOUT;

		std::vector<char> buffer(reply->max_bytes_per_message());
		MessageReplyStatus status = MessageReplyStatus::SUCCESS;
		while (file.read(buffer.data(), buffer.size()) || file.gcount() > 0)
		{
			LoadApplicationData data;
			data.set_upload_id(reply->upload_id());
			data.set_message_data(buffer.data(), (size_t)file.gcount());
			auto dataReply = client.LoadApplicationData(data, 10000);
			if (!dataReply)
				return MessageReplyStatus::TIMEOUT;
			status = dataReply->reply_status();
			if (status != MessageReplyStatus::SUCCESS && status != MessageReplyStatus::CONTINUE)
				return status;
		}
		return status;
	}
}
