# ahsoka_generate_protos(SRCS HDRS proto...) runs protoc on each .proto and returns the C++ files.
function(ahsoka_generate_protos SRCS HDRS)
  set(_srcs)
  set(_hdrs)
  foreach(_proto ${ARGN})
    get_filename_component(_name ${_proto} NAME_WE)
    get_filename_component(_dir ${_proto} DIRECTORY)
    set(_src ${CMAKE_CURRENT_BINARY_DIR}/${_name}.pb.cc)
    set(_hdr ${CMAKE_CURRENT_BINARY_DIR}/${_name}.pb.h)
    add_custom_command(
      OUTPUT ${_src} ${_hdr}
      COMMAND protobuf::protoc --cpp_out=${CMAKE_CURRENT_BINARY_DIR} -I ${_dir} ${_proto}
      DEPENDS ${_proto})
    list(APPEND _srcs ${_src})
    list(APPEND _hdrs ${_hdr})
  endforeach()
  set(${SRCS} ${_srcs} PARENT_SCOPE)
  set(${HDRS} ${_hdrs} PARENT_SCOPE)
endfunction()
